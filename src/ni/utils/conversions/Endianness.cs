/*
 * Byte order choices; LittleEndian is zero, so it is the default.
 */
namespace ni.utils.conversions {
    
    public enum Endianness {
        LittleEndian,
        BigEndian
    }

}
