/*
 * Holds the enum's name constant; fromString throws for every input, and registerInCore does
 * nothing.
 */
using ni.exceptions;

public static partial class DraculaProgressbarSkinEnum
{
    public const string NAME = "ProgressbarSkinEnum";

    public static Enum fromString(string value)
    {
        throw new IllegalArgumentException("wrong enum value: " + value);
    }

    public static void registerInCore()
    {
    }
}
