/*
 * An empty skin mapping: fromString throws for every input and registerInCore registers nothing.
 */
using System;
using ni;

public static class DraculaCheckboxSkinEnum
{
    public const string NAME = "CheckboxSkinEnum";

    public static Enum fromString(string value)
    {
        throw new ni.exceptions.IllegalArgumentException("wrong enum value: " + value);
    }

    public enum Enum
    {
    }

    public static void registerInCore()
    {
    }
}
