namespace ni.serialization {
    
    /// <summary>
    /// Represents the operations of serialization/deserialization
    /// </summary>
    public interface ISerializer {

        /// <summary>
        /// Serializes the object
        /// </summary>
        /// <returns>The serialization result</returns>
        string serialize();
        
        /// <summary>
        /// Deserializes the data into an object instance
        /// </summary>
        /// <param name="text">The serialized data</param>
        void unSerialize(string text);
    }
    
}
