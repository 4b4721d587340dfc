namespace ni.serialization {
    
    /// <summary>
    /// Represents any object that can be serialized/deserialized
    /// </summary>
    public interface ISerializable {

        /// <summary>
        /// Serializes an object using a json object serializer
        /// </summary>
        /// <param name="serializer">The json object serializer</param>
        void serialize(JsonSerializer serializer);

        /// <summary>
        /// Deserializes an object using a json object serializer
        /// </summary>
        /// <param name="serializer">The json object serializer</param>
        void unSerialize(JsonSerializer serializer);
    }
    
}
