/*
 * Maps three exact skin identifier strings to the nested enum members, and registerInCore
 * registers the same three strings with Core under the shared NAME key.
 */
using System;
using ni;

public static class DraculaButtonSkinEnum
{
    public const string NAME = "ButtonSkinEnum";

    public static Enum fromString(string value)
    {
        if (value == "CP_btn_0")
        {
            return Enum.CP_btn_0;
        }
        if (value == "CP_btn_1")
        {
            return Enum.CP_btn_1;
        }
        if (value == "Extra_ico_4")
        {
            return Enum.Extra_ico_4;
        }
        // Matching is exact and case-sensitive, so any other string ends here, including null.
        throw new ni.exceptions.IllegalArgumentException("wrong enum value: " + value);
    }

    public enum Enum
    {
        CP_btn_0,
        CP_btn_1,
        Extra_ico_4,
    }

    public static void registerInCore()
    {
        Core.registerEnumerationValue(NAME, "CP_btn_0");
        Core.registerEnumerationValue(NAME, "CP_btn_1");
        Core.registerEnumerationValue(NAME, "Extra_ico_4");
    }
}
