/*
 * Builds and returns a new list of nine cursor frame names on each call, so a caller can change
 * its copy without affecting later calls.
 */
using System.Collections.Generic;

public static class DraculaCursorNames
{
    public static List<string> getCursorNames()
    {
        return new List<string>
        {
            "cursor0_idle0",
            "cursor0_idle1",
            "cursor0_idle2",
            "cursor0_idle3",
            "cursor0_idle4",
            "cursor0_idle5",
            "cursor0_idle6",
            "cursor0_idle7",
            "cursor0_idle8",
        };
    }
}
