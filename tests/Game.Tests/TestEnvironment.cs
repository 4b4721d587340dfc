using System;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Game.Tests
{
    // The game runs with src/ as its working directory (as the player sets it) and its saves in a folder of its own.
    internal static class TestEnvironment
    {
        /// <summary>
        /// A folder per process, so two test runs at once never share saves.
        /// </summary>
        public static readonly string SavesRoot = Path.Combine(Path.GetTempPath(), "dracula-tests-" + Environment.ProcessId);

        /// <summary>
        /// Runs once, before any test in this assembly.
        /// </summary>
        [ModuleInitializer]
        internal static void Enter()
        {
            string dir = AppContext.BaseDirectory;
            // Walks up from the build output to the folder holding src/Game.csproj.
            while (dir != null && !File.Exists(Path.Combine(dir, "src", "Game.csproj")))
            {
                dir = Path.GetDirectoryName(dir);
            }
            Directory.SetCurrentDirectory(Path.Combine(dir, "src"));
            Directory.CreateDirectory(SavesRoot);
            // The game's per-user files follow XDG_CONFIG_HOME, so they land in the temp folder
            // instead of the user's own.
            Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", SavesRoot);
        }
    }
}
