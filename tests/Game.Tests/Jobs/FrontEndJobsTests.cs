/*
 * Plays the front end through scripted sessions and checks their output, saved profiles and player
 * prefs. One PlayerSession keeps its saves between run calls, so a later run acts as the next
 * start and reads back what the earlier run wrote. Commands wait frames, click named buttons or
 * screen points, type text, drag, and dump the screen with screen.
 */
using System.IO;
using Xunit;

namespace Game.Tests.Jobs
{
    // Start, players, options, authors and achievements, from the player's start.
    public class FrontEndJobsTests
    {
        /// <summary>
        /// Twelve backspaces clear the name field. Text appended after them is typed as the new
        /// name.
        /// </summary>
        private const string ClearName = "type \\b\\b\\b\\b\\b\\b\\b\\b\\b\\b\\b\\b";

        [Fact]
        public void FirstStartAsksForANameRefusesAnEmptyOneAndKeepsThePlayer()
        {
            PlayerSession session = new PlayerSession();
            string first = session.run("frames 120", ClearName, "frames 2", "click CreatePlayer_button", "frames 10", "screen",
                "type Vlad", "frames 2", "click CreatePlayer_button", "frames 30", "quit");
            Assert.Contains("TEXT_INCORRECT_ENTER (0.00, -0.70, 99.80) \"Please enter a name.\"", first);
            Assert.Contains("Player created: Vlad", first);

            // The second run of the same session finds the saved player, so it greets Vlad and
            // shows no create-player window.
            string next = session.run("frames 120", "screen", "quit");
            Assert.Contains("Welcome, <color=#FFFFFF>Vlad", next);
            Assert.DoesNotContain("createPlayerWindow0", next);
        }

        [Fact]
        public void PlayersAreCreatedChangedAndDeletedAndReadBackAtTheNextStart()
        {
            PlayerSession session = new PlayerSession();
            string first = session.run("frames 120", ClearName + "Vlad", "frames 2", "click CreatePlayer_button", "frames 30",
                "click ChangePlayerButton", "frames 60", "click CreatePlayerButton", "frames 60", ClearName + "Mina", "frames 2",
                "click CreatePlayer_button", "frames 60", "clickat 476 516", "frames 5", "click SelectPlayerButton", "frames 60", "quit");
            Assert.Contains("Player created: Mina", first);
            // Searching only after Mina's creation checks that the change back to Vlad came
            // afterwards.
            Assert.Contains("Player changed: Vlad", first.Substring(first.IndexOf("Player created: Mina")));

            string second = session.run("frames 120", "click ChangePlayerButton", "frames 60", "clickat 476 516", "frames 5",
                "click DeletePlayerButton", "frames 60", "click Action_button", "frames 60", "quit");
            Assert.Contains("User profiles info loaded: 2 player(s)", second);
            Assert.Contains("Player deleted: Mina", second);

            string third = session.run("frames 120", "screen", "quit");
            Assert.Contains("User profiles info loaded: 1 player(s)", third);
            Assert.Contains("Welcome, <color=#FFFFFF>Vlad", third);
        }

        [Fact]
        public void OptionsAreKeptAndBackAfterARestart()
        {
            PlayerSession session = new PlayerSession();
            // The drag moves the slider 64 pixels left. Each checkbox is clicked once, and the
            // profile then holds false for the hint and cursor states, so both started as true.
            session.run("frames 120", ClearName + "Mina", "frames 2", "click CreatePlayer_button", "frames 30",
                "click OptionsButton", "frames 60", "drag 583 540 519 540", "frames 5", "click fullscreenCheckbox", "frames 5",
                "click hintsCheckbox", "click cursorCheckbox", "frames 10", "quit");

            string profile = File.ReadAllText(Directory.GetFiles(session.SavesFolder, "UserProfile_*.json")[0]);
            Assert.Matches("\"CURRENT_HINT_CHECKBOX_STATE\": *false", profile);
            Assert.Matches("\"CUSTOM_CURSOR_CHECKBOX_STATE\": *false", profile);

            string restart = session.run("frames 120", "click OptionsButton", "frames 60", "screen", "quit");
            // After the restart the slider is shown where the drag left it.
            Assert.Contains("scrollButton (0.10, 2.20", restart);
            string prefs = File.ReadAllText(Directory.GetFiles(session.Saves, "PlayerPrefs.txt", SearchOption.AllDirectories)[0]);
            // Fullscreen is kept in the player prefs file rather than in the profile.
            Assert.Contains("Screenmanager Fullscreen mode\t1", prefs);
        }

        [Fact]
        public void AuthorsOpenAndCloseAndAchievementsListTheConfiguredOnes()
        {
            PlayerSession session = new PlayerSession();
            session.run("frames 120", ClearName + "Lucy", "frames 2", "click CreatePlayer_button", "frames 30", "quit");
            string authors = session.run("frames 120", "click AuthorsButton", "frames 60", "screen", "click BackButton", "frames 30", "quit");
            Assert.Contains("Data_Windows_authors", authors);
            Assert.Contains("removeWindow: Data_Windows_authors", authors);

            string achievements = session.run("frames 120", "click AchievesButton", "frames 60", "screen", "quit");
            // The achievements window counts three configured achievements, none collected yet.
            Assert.Contains("\"Collected: 0/3\"", achievements);
            Assert.Contains("Busy hands", achievements);
            Assert.Contains("Star collector", achievements);
        }
    }
}
