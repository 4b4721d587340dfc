using System.IO;
using Xunit;

namespace Game.Tests.Jobs
{
    // PLAN jobs 10 and 11: the cheat manager's shortcuts and the level editor, in debug and cheat mode (sysConfig).
    public class ToolJobsTests
    {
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

            int paused = output.IndexOf("gameplay pause: True");
            Assert.True(paused > 0 && output.IndexOf("gameplay pause: False", paused) > paused, "paused, then running again");
            Assert.Contains("removeWindow: LevelMainUIWindow", output);
            Assert.Contains("cheat.booster.wood.amulet", output);
            Assert.Contains("resource0 (-4.40, 5.00, 499.80) \"6\"", output);
        }

        [Fact]
        public void TheLevelEditorSelectsMovesClonesDeletesUndoesRedoesAndSavesTheMove()
        {
            string level = Path.Combine("Assets", "Resources", "Common", "Data", "Levels", "level001.txt");
            string config = Path.Combine("Assets", "Resources", "Common", "Config", "levelEditorConfig.txt");
            string original = File.ReadAllText(level);
            string originalConfig = File.ReadAllText(config);
            try
            {
                string output = new PlayerSession().run(then("key F11", "frames 100", "click LayersButton", "frames 5", "clickat 832 576",
                    "frames 5", "click MA: woodpile", "frames 5", "click PropertiesButton", "frames 5", "key RightArrow", "frames 3",
                    "key RightArrow", "frames 3", "screen", "key alt+RightArrow", "frames 5", "screen", "key Delete", "frames 10", "screen",
                    "key ctrl+Z", "frames 60", "screen", "key ctrl+shift+Z", "frames 60", "screen", "key ctrl+S", "frames 5"));

                string[] screens = output.Split(new[] { "> screen" }, System.StringSplitOptions.None);
                Assert.Contains("MA: woodpile (-2.98, -2.50", screens[1]);
                Assert.Equal(2, count(screens[2], "MA: woodpile ("));
                Assert.Equal(1, count(screens[3], "MA: woodpile ("));
                Assert.Contains("editor/tempLevel/", between(output, "> key ctrl+Z", "> key ctrl+shift+Z"));
                Assert.Contains("editor/tempLevel/", between(output, "> key ctrl+shift+Z", "> key ctrl+S"));
                Assert.Contains("Save level finished", output);
                Assert.Contains("-2.98", File.ReadAllText(level));
            }
            finally
            {
                File.WriteAllText(level, original);
                File.WriteAllText(config, originalConfig);
            }
        }

        private static string between(string text, string from, string to)
        {
            int start = text.IndexOf(from);
            return text.Substring(start, text.IndexOf(to, start) - start);
        }

        private static int count(string text, string part)
        {
            int n = 0;
            for (int i = text.IndexOf(part); i >= 0; i = text.IndexOf(part, i + 1)) n++;
            return n;
        }

        [Fact]
        public void TheLevelEditorOpensOnTheLevelRefusesUndoBeforeAnyChangeAndSavesTheLevelFile()
        {
            string level = Path.Combine("Assets", "Resources", "Common", "Data", "Levels", "level001.txt");
            string config = Path.Combine("Assets", "Resources", "Common", "Config", "levelEditorConfig.txt");
            string original = File.ReadAllText(level);
            string originalConfig = File.ReadAllText(config);
            try
            {
                File.SetLastWriteTimeUtc(level, new System.DateTime(2000, 1, 1));
                string output = new PlayerSession().run(then("key F11", "frames 100", "key ctrl+Z", "frames 30", "key ctrl+S", "frames 30"));

                Assert.Contains("Open Level Editor for level: 1", output);
                string afterUndo = output.Substring(output.IndexOf("> key ctrl+Z"), output.IndexOf("> key ctrl+S") - output.IndexOf("> key ctrl+Z"));
                Assert.DoesNotContain("Level loaded", afterUndo);
                Assert.Contains("Save level finished", output);
                Assert.True(File.GetLastWriteTimeUtc(level).Year > 2000, "the level file is written");
                Assert.Contains("\"houses.built\"", File.ReadAllText(level));
            }
            finally
            {
                File.WriteAllText(level, original);
                File.WriteAllText(config, originalConfig);
            }
        }
    }
}
