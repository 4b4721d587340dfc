/*
 * Two tests start the player with --tween-editor and press OnGUI controls by label, then read cube
 * positions and field labels from the output. The third builds a SetterRotationX in-process and
 * compares the cube's rotation with Unity's Euler rotation. The save test writes a tween file
 * under Assets/Resources/Tweens and deletes it in finally.
 */
using System;
using System.IO;
using TweenEditor.setter;
using UnityEngine;
using Xunit;

namespace Game.Tests.Jobs
{
    // The tween editor, an OnGUI tool the player puts in a scene of its own.
    public class TweenEditorJobTests
    {
        [Fact]
        public void ATweenPicksItsSetterAndEaseMovesTheCubeAndIsSavedAndLoadedBack()
        {
            // Eight hex characters of a GUID give each run its own tween file name, so runs do not
            // overwrite each other's saves.
            string name = "test" + Guid.NewGuid().ToString("N").Substring(0, 8);
            string saved = Path.Combine("Assets", "Resources", "Tweens", name + ".txt");
            try
            {
                // Picks the Y position setter, tweens it from 0 to 5 over a duration of 1 with a
                // quadratic ease-in, and dumps the screen after 25 and again after 40 more frames.
                // It then saves under the new name, types duration 9, loads the file and lists the
                // labels.
                string output = new PlayerSession().runWith("--tween-editor",
                    "frames 2", "gui position", "gui set Y position", "guitext startValue: 0", "guitext endValue: 5", "guitext duration: 1",
                    "frames 1", "gui EaseQuadratic", "gui easeIn", "frames 25", "screen", "frames 40", "screen",
                    "guitext Name: " + name, "gui Save Tween", "guitext duration: 9", "frames 1", "gui Load File", "frames 1", "guilabels", "quit");

                // 1.25 is 5 × 0.5², the quadratic ease-in's value halfway through the tween.
                Assert.Contains("cube (-10.00, 1.25, 0.00)", output);
                Assert.Contains("cube (-10.00, 5.00, 0.00)", output);
                string tween = File.ReadAllText(saved);
                Assert.Contains("\"tweenSetterType\": \"TweenEditor.setter.SetterPositionY\"", tween);
                Assert.Contains("\"tweenEaseType\": \"EaseQuadratic\"", tween);
                // After Load File the duration field shows 1 again, not the 9 typed after saving,
                // so the values were read back from the file. The substring keeps only the last
                // label listing.
                Assert.Contains("TextField: 1", output.Substring(output.LastIndexOf("> guilabels")));
            }
            finally
            {
                File.Delete(saved);
            }
        }

        [Fact]
        public void APartlyTypedNegativeOrDecimalValueStaysInItsField()
        {
            string output = new PlayerSession().runWith("--tween-editor",
                "frames 2", "guitext startValue: -", "frames 2", "guilabels", "guitext startValue: 2.", "frames 2", "guilabels", "quit");

            int second = output.LastIndexOf("> guilabels");
            // The field must hold just "-" before the line end. This shows a partly typed number
            // is kept as text, not turned into a value or cleared.
            Assert.Matches("TextField: -\\r?\\n", output.Substring(0, second));
            Assert.Matches("TextField: 2\\.\\r?\\n", output.Substring(second));
        }

        [Fact]
        public void TheXRotationSetterTurnsOnPastNinetyDegrees()
        {
            Transform cube = new GameObject("cube").transform;
            SetterRotationX setter = new SetterRotationX(cube);
            // Angles from 0 to 180 in steps of 10 cross 90 degrees, where the X rotation passes
            // straight up. Taking the absolute dot product treats q and -q as the same rotation.
            for (int angle = 0; angle <= 180; angle += 10)
            {
                setter.setterImpl((float)angle);
                Assert.True(Math.Abs(Quaternion.Dot(cube.localRotation, Quaternion.Euler(angle, 0, 0))) > 0.9999f, "at " + angle + " degrees");
            }
        }
    }
}
