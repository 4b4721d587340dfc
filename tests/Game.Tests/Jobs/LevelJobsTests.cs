/*
 * Drives a PlayerSession through scripts of command strings and checks the text each run returns.
 * Ordering is proved by comparing IndexOf positions, and single lines are checked with Contains or
 * Matches. ToLevelOne, ThroughTheTutorial and WinLevelOne are chained with concat, so a test can
 * extend the path one stage further. One test reuses a session across two runs and relies on what
 * the first run left behind. Another reads the profile JSON that its session wrote to SavesFolder.
 */
using System.IO;
using Xunit;

namespace Game.Tests.Jobs
{
    // The levels, from the player's start: map, briefings, tutorial, play, win.
    public class LevelJobsTests
    {
        /// <summary>
        /// The start-of-game path up to a loaded level 1; the other scripts are appended after it.
        /// </summary>
        internal static readonly string[] ToLevelOne =
        {
            "frames 30", "click CreatePlayer_button", "frames 30", "click PlayButton", "frames 60", "click PlayLevelButton1", "frames 60",
            "click NextButton", "frames 5", "click NextButton", "frames 20", "clickat 512 384", "frames 20", "clickat 512 384", "frames 200"
        };

        internal static readonly string[] ThroughTheTutorial = { "clickat 512 384", "frames 30", "clickat 300 300", "frames 30" };

        /// <summary>
        /// Flattens the parts in the order given and ends with "quit"; with no parts the result is
        /// just { "quit" }.
        /// </summary>
        internal static string[] concat(params string[][] parts)
        {
            System.Collections.Generic.List<string> all = new System.Collections.Generic.List<string>();
            foreach (string[] part in parts) all.AddRange(part);
            // The pause test looks for the last "> quit" in the output; without this entry
            // LastIndexOf gives -1 and Substring throws.
            all.Add("quit");
            return all.ToArray();
        }

        [Fact]
        public void LevelOneShowsItsBriefingThenRunsItsTutorialStepByStep()
        {
            // The steps after ToLevelOne match ThroughTheTutorial with a "screen" command first.
            string output = new PlayerSession().run(concat(ToLevelOne, new[] { "screen", "clickat 512 384", "frames 30", "clickat 300 300", "frames 30" }));

            int comics = output.IndexOf("addWindow: ni.ui.ComicsWindow");
            int dialog = output.IndexOf("addWindow: ni.ui.DialogWindow");
            int briefing = output.IndexOf("addWindow: ni.ui.UIWindowBriefing");
            int level = output.IndexOf("Level loaded: Data/Levels/level001");
            // IndexOf gives -1 when text is missing, so requiring comics > 0 and each later index
            // to be greater also proves that all four lines are present.
            Assert.True(comics > 0 && dialog > comics && briefing > dialog && level > briefing, "comics, dialog, briefing, then the level");
            Assert.Contains("\"This is your house. Click anywhere to go on.\"", output);
            // The step trace must come after the level load, and the done trace after that step.
            int first = output.IndexOf("TRACE: %TUTORIAL_1_2%");
            int done = output.IndexOf("TRACE: tutorial001 done");
            Assert.True(first > level && done > first, "the tutorial's steps in order, each after a click");
        }

        [Fact]
        public void HoveringALevelOnTheMapShowsItsInfoPopup()
        {
            // Calls run directly instead of through concat, so "quit" is listed by hand.
            string output = new PlayerSession().run("frames 30", "click CreatePlayer_button", "frames 30", "click PlayButton", "frames 60",
                "move 512 384", "frames 40", "screen", "quit");
            Assert.Contains("addWindow: Data_Windows_MapInfoPopup", output);
            Assert.Contains("Label (0.07, 1.23, 199.80) \"Level 1\"", output);
            Assert.Contains("\"Played: 0 times\\nBest time: 00:00\"", output);
        }

        [Fact]
        public void HintsSwitchedOffKeepTheTutorialFromRunning()
        {
            PlayerSession session = new PlayerSession();
            // The first run only flips the hints option; the second run's result depends on that
            // setting carrying over in the same session.
            session.run("frames 30", "click CreatePlayer_button", "frames 30", "click OptionsButton", "frames 60", "click hintsCheckbox",
                "frames 10", "quit");
            // This is ToLevelOne without its opening "frames 30" and CreatePlayer click, because
            // this session already created the player in its first run.
            string output = session.run(concat(new[] { "frames 60", "click PlayButton", "frames 60", "click PlayLevelButton1", "frames 60",
                "click NextButton", "frames 5", "click NextButton", "frames 20", "clickat 512 384", "frames 20", "clickat 512 384", "frames 200" }));

            Assert.Contains("Level loaded: Data/Levels/level001", output);
            Assert.DoesNotContain("tutorialFogScreen", output);
        }

        [Fact]
        public void AHouseThatCostsMoreThanTheResourcesQueuesNothing()
        {
            // The click comes after the tutorial, when the resource label still reads 1 and the
            // house cannot be paid for.
            string refused = new PlayerSession().run(concat(ToLevelOne, ThroughTheTutorial, new[] { "clickat 583 206", "frames 300", "screen" }));
            Assert.Contains("Cannot do action, due to lack of resources", refused);
            Assert.Contains("resource0 (-4.40, 5.00, 499.80) \"1\"", refused);
        }

        [Fact]
        public void ThePauseBoxPausesTheGameContinueClosesItAndQuittingWithItOpenIsClean()
        {
            // The pause box is opened twice and left open the second time, so the quit happens
            // with it still showing.
            string output = new PlayerSession().run(concat(ToLevelOne, ThroughTheTutorial, new[] { "click PauseButton", "frames 30",
                "click ContinueButton", "frames 30", "click PauseButton", "frames 30" }));

            Assert.Contains("addWindow: dracula.ui.UIWindowPauseObject", output);
            Assert.Contains("click Data_Windows_PauseGameBoxStandard/foreground/ContinueButton", output);
            Assert.Contains("removeWindow: Data_Windows_PauseGameBoxStandard", output);
            // Only the text from the final quit onward is checked, so the earlier removal by
            // ContinueButton cannot satisfy the next two asserts.
            string quit = output.Substring(output.LastIndexOf("> quit"));
            Assert.Contains("removeWindow: Data_Windows_PauseGameBoxStandard", quit);
            Assert.DoesNotContain("[exception]", quit);
        }

        // Level 1 won by its own rule (houses.built >= 2): woodpile, craft the potion, repair the sawmill (the 10th click's
        // achievement popup holds the game until OK), woodpile, biobase, upgrade the sawmill; then the afterword's dialog and briefing.
        internal static readonly string[] WinLevelOne =
        {
            "clickat 299 206", "frames 300", "click CraftButton0", "frames 10", "click CompleteCraftButton0", "frames 40",
            "clickat 868 206", "frames 400", "click OkButton", "frames 400", "clickat 299 206", "frames 300", "clickat 583 206", "frames 400",
            "clickat 868 206", "frames 700", "clickat 512 384", "frames 30", "clickat 512 384", "frames 100"
        };

        [Fact]
        public void AWonLevelSavesItsStarsAndTimeShowsTheAfterwordAndTheWinPopupAndNextPlaysLevelTwo()
        {
            PlayerSession session = new PlayerSession();
            string output = session.run(concat(ToLevelOne, ThroughTheTutorial, WinLevelOne, new[] { "screen", "click NextButton", "frames 200",
                "click PauseButton", "frames 30", "click GotoMapButton", "frames 60", "click Action_button", "frames 100", "click MapBackButton",
                "frames 60", "click AchievesButton", "frames 60", "screen" }));

            int found = output.IndexOf("addWindow: Data_Windows_AchieveFound");
            // The removal is searched from the popup's own index and must follow the OK click
            // after it, which shows that OK closed this popup.
            Assert.True(found > 0 && output.IndexOf("removeWindow: Data_Windows_AchieveFound", found) > output.IndexOf("> click OkButton", found),
                "the achievement-found popup, closed by OK");
            int completed = output.IndexOf("LEVEL COMPLETED FOR:");
            // The search starts at the tutorial's done trace, which skips the dialog shown before
            // level 1 began and finds the afterword's dialog.
            int afterword = output.IndexOf("addWindow: ni.ui.DialogWindow", output.IndexOf("[debug] TRACE: tutorial001 done"));
            int briefing = output.IndexOf("addWindow: ni.ui.UIWindowBriefing", afterword);
            int popup = output.IndexOf("addWindow: dracula.ui.LevelWinPopup");
            Assert.True(afterword > 0 && briefing > afterword && completed > briefing && popup > completed,
                "the afterword dialog and briefing, the completion, then the win popup");
            // the sawmill is rebound when repaired; its upgrade click is still heard once
            Assert.Equal(2, System.Text.RegularExpressions.Regex.Matches(output, "Action: buttonClick:EntityWithName_house2").Count);
            // The best time shown must be under a minute, from 00:00 to 00:59.
            Assert.Matches("BestTimeValue \\(1.00, -0.40, 99.80\\) \"00:[0-5][0-9]\"", output);
            Assert.Contains("Level loaded: Data/Levels/level002", output);
            Assert.Contains("CollectedText (0.00, 2.80, 99.80) \"Collected: 1/3\"", output);

            // Takes the first matching profile file; if none was written, indexing [0] throws.
            string profile = File.ReadAllText(Directory.GetFiles(session.SavesFolder, "UserProfile_*.json")[0]);
            Assert.Matches("\"normal_STARS_LEVEL_1\": *3", profile);
            // The pattern accepts five-digit values from 10000 to 59999.
            Assert.Matches("\"normal_BEST_TIME_LEVEL_1\": *[1-5]\\d{4}", profile);
            Assert.Matches("\"normal_COMPLETED_LEVEL_1\": *true", profile);

            // A fresh session wins again and then restarts; if REPLAY_LEVEL is missing, IndexOf
            // gives -1 and Substring throws.
            string replay = new PlayerSession().run(concat(ToLevelOne, ThroughTheTutorial, WinLevelOne, new[] { "click RestartButton", "frames 200" }));
            Assert.Contains("Level loaded: Data/Briefings/briefing001", replay.Substring(replay.IndexOf("Action: REPLAY_LEVEL")));
        }
    }
}
