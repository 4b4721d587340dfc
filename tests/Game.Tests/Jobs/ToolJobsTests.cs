/*
 * Plays level one through the tutorial in the player, then drives the cheat manager's keys and the
 * level editor. Every check searches the printed output: window add/remove lines, pause state, and
 * the object listings that each "screen" command dumps. The editor test cuts the output at each ">
 * screen" echo and counts objects per dump. It saves level001.txt and levelEditorConfig.txt on
 * disk, and its finally block writes their earlier text back.
 */
using System.IO;
using Xunit;

namespace Game.Tests.Jobs
{
    // The cheat manager's shortcuts and the level editor, in debug and cheat mode (sysConfig).
    public class ToolJobsTests
    {
        /// <summary>
        /// Prefixes every command list with LevelJobsTests' ToLevelOne and ThroughTheTutorial
        /// steps, so each test begins inside level one with the tutorial done.
        /// </summary>
        private static string[] then(params string[] commands)
        {
            return LevelJobsTests.concat(LevelJobsTests.ToLevelOne, LevelJobsTests.ThroughTheTutorial, commands);
        }

        [Fact]
        public void CheatShortcutsAddResourcesAndOpenTheirWindows()
        {
            string output = new PlayerSession().run(then("key F2", "frames 5", "screen", "key F7", "frames 5", "screen", "key F1", "frames 30", "screen"));

            Assert.Contains("resource0 (-4.40, 5.00, 499.80) \"1001\"", output);
            Assert.Contains("\"resource0: 1001\\nresource1: 1001\\nresource2: 1000\"", output);
            Assert.Contains("addWindow: ni.leveleditor.CheatPropertiesWindow", output);
        }

        [Fact]
        public void CheatsPauseToggleTheHudAndRunABooster()
        {
            string output = new PlayerSession().run(then("key ctrl+P", "frames 5", "key ctrl+P", "frames 5", "key F5", "frames 5", "screen",
                "key F5", "frames 5", "key ctrl+1", "frames 5", "screen"));

            // The search for "False" starts at the first "True", so a "not paused" line printed
            // before the pause cannot satisfy the check. The paused > 0 test also rejects -1,
            // which means the text was not found.
            int paused = output.IndexOf("gameplay pause: True");
            Assert.True(paused > 0 && output.IndexOf("gameplay pause: False", paused) > paused, "paused, then running again");
            Assert.Contains("removeWindow: LevelMainUIWindow", output);
            Assert.Contains("cheat.booster.wood.amulet", output);
            Assert.Contains("resource0 (-4.40, 5.00, 499.80) \"6\"", output);
        }

        [Fact]
        public void TheLevelEditorRefusesUndoBeforeAnyChangeThenSelectsMovesClonesDeletesUndoesRedoesAndSavesWhatReloadShows()
        {
            // Both paths are relative to the current directory and their text is read first,
            // because saving in the editor rewrites them and later tests expect the originals.
            string level = Path.Combine("Assets", "Resources", "Common", "Data", "Levels", "level001.txt");
            string config = Path.Combine("Assets", "Resources", "Common", "Config", "levelEditorConfig.txt");
            string original = File.ReadAllText(level);
            string originalConfig = File.ReadAllText(config);
            try
            {
                string output = new PlayerSession().run(then("key F11", "frames 100", "key ctrl+Z", "frames 30", "click LayersButton", "frames 5",
                    "clickat 832 576", "frames 5", "click MA: woodpile", "frames 5", "click PropertiesButton", "frames 5", "key RightArrow",
                    "frames 3", "key RightArrow", "frames 3", "screen", "key alt+RightArrow", "frames 5", "screen", "key Delete", "frames 10",
                    "screen", "key ctrl+Z", "frames 60", "key ctrl+Z", "frames 60", "screen", "key ctrl+shift+Z", "frames 60", "screen",
                    "key ctrl+S", "frames 5", "click ReloadButton", "frames 30", "click Action_button", "frames 100", "click NextButton", "frames 5",
                    "click NextButton", "frames 20", "clickat 512 384", "frames 20", "clickat 512 384", "frames 200", "screen"));

                Assert.Contains("Open Level Editor for level: 1", output);
                // The span from the first ctrl+Z echo to the LayersButton click covers the undo
                // with nothing to undo. No reload line there means that undo did nothing.
                Assert.DoesNotContain("Level loaded", between(output, "> key ctrl+Z", "> click LayersButton"));
                // Piece 0 is everything before the first dump and piece k follows the k-th screen
                // command. So 1 is after two RightArrow moves, 2 after the alt+RightArrow clone, 3
                // after Delete, 4 after two undos, 5 after the redo plus save and reload, and 6
                // after the final 200 frames.
                string[] screens = output.Split(new[] { "> screen" }, System.StringSplitOptions.None);
                Assert.Contains("MA: woodpile (-2.98, -2.50", screens[1]);
                // The clone adds a second woodpile and Delete leaves one.
                Assert.Equal(2, count(screens[2], "MA: woodpile ("));
                Assert.Equal(1, count(screens[3], "MA: woodpile ("));
                // undo, undo: back before the clone; redo: the clone again, the step undone last
                Assert.Equal(1, count(screens[4], "MA: woodpile ("));
                Assert.Equal(2, count(screens[5], "MA: woodpile ("));
                Assert.Contains("Save level finished", output);
                // The saved level file holds the moved x value, so the save wrote the edited
                // layout.
                Assert.Contains("-2.98", File.ReadAllText(level));
                Assert.Contains("Level loaded: Data/Levels/level001", screens[5]);
                Assert.Contains("MA: woodpile (-2.98, -2.50", screens[6]);
                Assert.Equal(2, count(screens[6], "MA: woodpile ("));
            }
            finally
            {
                File.WriteAllText(level, original);
                File.WriteAllText(config, originalConfig);
            }
        }

        /// <summary>
        /// Returns the text from the first from up to the first to after it. Both markers must be
        /// present, or Substring throws on a negative index or length.
        /// </summary>
        private static string between(string text, string from, string to)
        {
            int start = text.IndexOf(from);
            return text.Substring(start, text.IndexOf(to, start) - start);
        }

        /// <summary>
        /// The search restarts one character past each hit, so overlapping hits count. For "aaa"
        /// and "aa", hits at 0 and 1 give 2.
        /// </summary>
        private static int count(string text, string part)
        {
            int n = 0;
            for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1)) n++;
            return n;
        }
    }
}
