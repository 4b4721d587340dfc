public static partial class DraculaProgressbarSkinEnum
{
    /// <summary>
    /// Nested enum with no declared members; a variable of it defaults to zero.
    /// </summary>
    public enum Enum
    {
    }
}
