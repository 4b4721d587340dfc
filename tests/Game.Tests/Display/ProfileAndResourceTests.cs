/*
 * Saves, reloads and deletes a user profile in a temporary saves folder, and loads a config
 * through the resource manager. The profile test points the static Core.APPLICATION_SAVES_PATH at
 * its folder and puts it back in finally, so other tests keep their path. A second UserProfile
 * instance reads the saved files back, which shows the data came from disk.
 */
using System.IO;
using ni;
using ni.exceptions;
using ni.resources;
using ni.user;
using ni.utils.str;
using UnityEngine;
using Xunit;

namespace Game.Tests.Display
{
    public class ProfileAndResourceTests
    {
        [Fact]
        public void ProfileIsCreatedSavedReadBackAndDeleted()
        {
            string saves = Path.Combine(TestEnvironment.SavesRoot, "profiles");
            Directory.CreateDirectory(saves);
            string oldSaves = Core.APPLICATION_SAVES_PATH;
            // Every profile file is read and written under this static path until the finally
            // block restores it.
            Core.APPLICATION_SAVES_PATH = saves;
            try
            {
                UserProfile profile = new UserProfile();
                Assert.True(profile.createUserProfile("Mina"));
                // A name that differs only in case counts as a duplicate and is refused.
                Assert.False(profile.createUserProfile("mina"));
                profile.changePlayer(0);
                profile.setInt("level", 7);
                profile.save(false);

                UserProfile reread = new UserProfile();
                reread.loadUserProfilesInfo();
                Assert.Equal(1, reread.getPlayersCount());
                reread.changePlayer(0);
                Assert.Equal("Mina", reread.getCurrentPlayerName());
                Assert.Equal(7, reread.getInt("level"));
                Assert.Single(Directory.GetFiles(saves, UserProfile.USER_PROFILE_FILE_PREFIX + "*"));

                reread.deletePlayer(0);
                Assert.Equal(0, reread.getPlayersCount());
                // Deleting the only player leaves no current player, shown as index -1.
                Assert.Equal(-1, reread.getCurrentPlayerIndex());
                Assert.Empty(Directory.GetFiles(saves, UserProfile.USER_PROFILE_FILE_PREFIX + "*"));

                // The info file now lists a player whose profile file was deleted above, and
                // loading it must throw.
                File.WriteAllText(Path.Combine(saves, UserProfile.USER_PROFILES_INFO_FILE), "{ \"players\": [ { \"name\": \"x\" } ] }");
                Assert.Throws<IllegalStateException>(() => new UserProfile().loadUserProfilesInfo());
            }
            finally
            {
                Core.APPLICATION_SAVES_PATH = oldSaves;
                Directory.Delete(saves, true);
            }
        }

        [Fact]
        public void ResourceManagerLoadsAndCachesPresentResourcesAndReturnsNullForMissing()
        {
            ResManager resources = new ResManager();
            Resource<TextAsset> config = resources.getResource<TextAsset>(Str.create("Config/achievements"));

            Assert.Contains("achieve0", config.resObject.text);
            // The second request returns the same cached instance instead of loading again.
            Assert.Same(config, resources.getCommonResource<TextAsset>(Str.create("Config/achievements")));
            Assert.Null(resources.getResource<TextAsset>(Str.create("Config/noSuchConfig")));
            Assert.Null(resources.getCommonResource<TextAsset>(Str.Empty));
        }
    }
}
