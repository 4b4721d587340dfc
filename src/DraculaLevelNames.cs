/*
 * Turns a level number into its display name by looking it up in one of two tables chosen by
 * isExtraLevel. Regular levels 1 through 54 map to their own digits, and nothing in this class
 * fills the extra-level table. Any number without an entry falls back to its decimal string, so
 * the result equals levelNum.ToString() for every input.
 */
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

public static class DraculaLevelNames
{
    private static Dictionary<int, string> myLevelNumName;

    public static string getLevelName(int levelNum, bool isExtraLevel = false)
    {
        // The table is built on the first call only, and later calls reuse the same 54 entries.
        if (myLevelNumName == null)
        {
            myLevelNumName = new Dictionary<int, string>();
            myLevelNumName.Add(1, "1");
            myLevelNumName.Add(2, "2");
            myLevelNumName.Add(3, "3");
            myLevelNumName.Add(4, "4");
            myLevelNumName.Add(5, "5");
            myLevelNumName.Add(6, "6");
            myLevelNumName.Add(7, "7");
            myLevelNumName.Add(8, "8");
            myLevelNumName.Add(9, "9");
            myLevelNumName.Add(10, "10");
            myLevelNumName.Add(11, "11");
            myLevelNumName.Add(12, "12");
            myLevelNumName.Add(13, "13");
            myLevelNumName.Add(14, "14");
            myLevelNumName.Add(15, "15");
            myLevelNumName.Add(16, "16");
            myLevelNumName.Add(17, "17");
            myLevelNumName.Add(18, "18");
            myLevelNumName.Add(19, "19");
            myLevelNumName.Add(20, "20");
            myLevelNumName.Add(21, "21");
            myLevelNumName.Add(22, "22");
            myLevelNumName.Add(23, "23");
            myLevelNumName.Add(24, "24");
            myLevelNumName.Add(25, "25");
            myLevelNumName.Add(26, "26");
            myLevelNumName.Add(27, "27");
            myLevelNumName.Add(28, "28");
            myLevelNumName.Add(29, "29");
            myLevelNumName.Add(30, "30");
            myLevelNumName.Add(31, "31");
            myLevelNumName.Add(32, "32");
            myLevelNumName.Add(33, "33");
            myLevelNumName.Add(34, "34");
            myLevelNumName.Add(35, "35");
            myLevelNumName.Add(36, "36");
            myLevelNumName.Add(37, "37");
            myLevelNumName.Add(38, "38");
            myLevelNumName.Add(39, "39");
            myLevelNumName.Add(40, "40");
            myLevelNumName.Add(41, "41");
            myLevelNumName.Add(42, "42");
            myLevelNumName.Add(43, "43");
            myLevelNumName.Add(44, "44");
            myLevelNumName.Add(45, "45");
            myLevelNumName.Add(46, "46");
            myLevelNumName.Add(47, "47");
            myLevelNumName.Add(48, "48");
            myLevelNumName.Add(49, "49");
            myLevelNumName.Add(50, "50");
            myLevelNumName.Add(51, "51");
            myLevelNumName.Add(52, "52");
            myLevelNumName.Add(53, "53");
            myLevelNumName.Add(54, "54");
        }
        // The field initializer below already creates this dictionary, so this branch runs only if
        // the field has been set back to null.
        if (myExtraLevelNumName == null)
        {
            myExtraLevelNumName = new Dictionary<int, string>();
        }

        // This is the default result. For example, regular level 60 has no entry and returns "60",
        // and 0 or a negative number returns its own digits, such as "-3".
        string levelName = levelNum.ToString();
        // The flag decides which table is consulted, and an extra level never falls back to the
        // regular table. Extra level 5 gets "5" from the default, not from the regular entry.
        if (isExtraLevel && myExtraLevelNumName.ContainsKey(levelNum))
        {
            // ContainsKey was checked first, so TryGetValue succeeds here and overwrites the
            // default.
            myExtraLevelNumName.TryGetValue(levelNum, out levelName);
        }
        else if (!isExtraLevel && myLevelNumName.ContainsKey(levelNum))
        {
            myLevelNumName.TryGetValue(levelNum, out levelName);
        }
        return levelName;
    }

    /// <summary>
    /// Nothing in this class adds to this table, so every extra-level lookup takes the default
    /// path.
    /// </summary>
    [SuppressMessage("ReSharper", "CollectionNeverUpdated.Local")]
    private static Dictionary<int, string> myExtraLevelNumName = new Dictionary<int, string>();
}
