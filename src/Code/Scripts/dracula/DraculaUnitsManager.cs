/*
 * Static class whose initialize entry point has an empty body.
 */
using ni.game.based;
using ni.utils;

namespace dracula {
    public static class DraculaUnitsManager {
        public static void initialize() { }
    }
}
