/*
 * Runs the mesh-animator editor through scripted player sessions and checks the session output and
 * the files it writes. The registry and editor config are read first and written back in finally,
 * and the custom animation folder is deleted, because both runs change them on disk. The first run
 * creates an animator with a new sequence. The second edits an existing composite animator's
 * timeline and reopens it.
 */
using System.IO;
using Xunit;

namespace Game.Tests.Jobs
{
    // The mesh-animator editor, opened by its cheat shortcut.
    public class AnimatorEditorJobTests
    {
        [Fact]
        public void AnimatorsGetSequencesAndKeyFramesAreSavedAndTheImporterRegistersThem()
        {
            string animation = Path.Combine("Assets", "Resources", "Common", "Animation");
            string registry = Path.Combine(animation, "meshAnimator.txt");
            string editorConfig = Path.Combine("Assets", "Resources", "Common", "Config", "levelEditorConfig.txt");
            // The texts are captured before any session runs so finally can restore these files
            // exactly.
            string registryText = File.ReadAllText(registry);
            string editorConfigText = File.ReadAllText(editorConfig);
            try
            {
                // Eleven backspaces clear the default name before Walk-1 and Enter are typed. The
                // screen dump then shows it as walk1, lowercased and without the hyphen.
                string output = new PlayerSession().run("frames 30", "key ctrl+M", "frames 150", "click NewObjectButton", "frames 10",
                    "type \\b\\b\\b\\b\\b\\b\\b\\b\\b\\b\\bWalk-1\\n", "frames 2", "click NewSequenceButton", "frames 5", "screen",
                    "key ctrl+S", "frames 10", "quit");

                Assert.Contains("Window loaded: MeshAnimatorEditorWindow", output);
                Assert.Contains("ItemText (2.10, 1.13, 395.29) \"walk1\"", output);
                // The new animator is saved as newobjectMA.txt with the sequence key walk1/0 and
                // is registered under Animation/custom/newobject.
                Assert.Contains("\"walk1/0\"", File.ReadAllText(Path.Combine(animation, "custom", "newobjectMA.txt")));
                Assert.Contains("\"Animation/custom/newobject\"", File.ReadAllText(registry));

                // an existing animator: a key frame set at frame 3 and the last frame marked at 7 on the timeline; saved, then opened
                // again by New / open, leaving the editing unsaved: its base part is saved as a part, so it opens with that part
                string reopened = new PlayerSession().run("frames 30", "key ctrl+M", "frames 150", "click CategoriesDropDownList/List/ListButton1", "frames 5",
                    "click ObjectsDropDownList/dropdownList/foreground/DropdownButton", "frames 5", "click DropdownListButton7", "frames 20",
                    "click ctrl+Canvas/TimelinePanel/TimelineGrid/Frame3", "frames 5", "click shift+Canvas/TimelinePanel/TimelineGrid/Frame7",
                    "frames 5", "click SaveButton", "frames 10", "click NewObjectButton", "frames 30", "click Action_button", "frames 30",
                    "click Cancel_button", "frames 30", "screen", "quit");
                Assert.Contains("open composite object with name: bgtasckline", reopened);
                Assert.DoesNotContain("Exception", reopened);
                // The regex requires two MA lines for the same name one after the other, the
                // composite followed by its part.
                Assert.Matches(@"MA: bgtasckline \([^)]*\)\r?\n +MA: bgtasckline ", reopened);
                string edited = File.ReadAllText(Path.Combine(animation, "custom", "bgtascklineMA.txt"));
                Assert.Matches("\"frame\": *3", edited);
                // Marking frame 7 as the last frame gives a count of 8, since frames are counted
                // from 0.
                Assert.Matches("\"compositeFrameCount\": *8", edited);
            }
            finally
            {
                File.WriteAllText(registry, registryText);
                File.WriteAllText(editorConfig, editorConfigText);
                if (Directory.Exists(Path.Combine(animation, "custom"))) Directory.Delete(Path.Combine(animation, "custom"), true);
            }
        }
    }
}
