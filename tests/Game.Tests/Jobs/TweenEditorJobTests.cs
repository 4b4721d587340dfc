using System;
using System.IO;
using Xunit;

namespace Game.Tests.Jobs
{
    // PLAN job 13: the tween editor, an OnGUI tool the player puts in a scene of its own.
    public class TweenEditorJobTests
    {
        [Fact]
        public void ATweenPicksItsSetterAndEaseMovesTheCubeAndIsSavedAndLoadedBack()
        {
            string name = "test" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string saved = Path.Combine("Assets", "Resources", "Tweens", name + ".txt");
            try
            {
                string output = new PlayerSession().runWith("--tween-editor",
                    "frames 2", "gui position", "gui set Y position", "guitext startValue: 0", "guitext endValue: 5", "guitext duration: 1",
                    "frames 1", "gui EaseQuadratic", "gui easeIn", "frames 25", "screen", "frames 40", "screen",
                    "guitext Name: " + name, "gui Save Tween", "guitext duration: 9", "frames 1", "gui Load File", "frames 1", "guilabels", "quit");

                Assert.Contains("cube (-10.00, 1.25, 0.00)", output);
                Assert.Contains("cube (-10.00, 5.00, 0.00)", output);
                string tween = File.ReadAllText(saved);
                Assert.Contains("\"tweenSetterType\": \"TweenEditor.setter.SetterPositionY\"", tween);
                Assert.Contains("\"tweenEaseType\": \"EaseQuadratic\"", tween);
                Assert.Contains("TextField: 1", output.Substring(output.LastIndexOf("> guilabels")));
            }
            finally
            {
                File.Delete(saved);
            }
        }
    }
}
