/*
 * JSON node kinds numbered from 1, so default(JSONNodeType) matches no member.
 */
namespace ni.utils.json { 
    
    public enum JSONNodeType
    {
        Array = 1,
        Object = 2,
        String = 3,
        Number = 4,
        NullValue = 5,
        Boolean = 6,
        None = 7,
    }

}
