using System.IO;
using Xunit;

namespace Game.Tests.Jobs
{
    // PLAN jobs 1 to 4, from the player's start.
    public class FrontEndJobsTests
    {
        private const string ClearName = "type \\b\\b\\b\\b\\b\\b\\b\\b\\b\\b\\b\\b";

        [Fact]
        public void FirstStartAsksForANameRefusesAnEmptyOneAndKeepsThePlayer()
        {
            PlayerSession session = new PlayerSession();
            string first = session.run("frames 120", ClearName, "frames 2", "click CreatePlayer_button", "frames 10", "screen",
                "type Vlad", "frames 2", "click CreatePlayer_button", "frames 30", "quit");
            Assert.Contains("TEXT_INCORRECT_ENTER (0.00, -0.70, 99.80) \"Please enter a name.\"", first);
            Assert.Contains("Player created: Vlad", first);

            string next = session.run("frames 120", "screen", "quit");
            Assert.Contains("Welcome, <color=#FFFFFF>Vlad", next);
            Assert.DoesNotContain("createPlayerWindow0", next);
        }

        [Fact]
        public void OptionsAreKeptInTheProfile()
        {
            PlayerSession session = new PlayerSession();
            session.run("frames 120", ClearName + "Mina", "frames 2", "click CreatePlayer_button", "frames 30",
                "click OptionsButton", "frames 60", "click hintsCheckbox", "click cursorCheckbox", "frames 10", "quit");

            string profiles = string.Join("\n", Directory.GetFiles(session.SavesFolder, "UserProfile_*.json"));
            string profile = File.ReadAllText(profiles);
            Assert.Matches("\"CURRENT_HINT_CHECKBOX_STATE\": *false", profile);
            Assert.Matches("\"CUSTOM_CURSOR_CHECKBOX_STATE\": *false", profile);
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
            Assert.Contains("\"Collected: 0/3\"", achievements);
            Assert.Contains("Busy hands", achievements);
            Assert.Contains("Star collector", achievements);
        }
    }
}
