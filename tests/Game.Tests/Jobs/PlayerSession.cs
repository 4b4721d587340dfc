/*
 * Starts the UnityPlayer stub as a separate dotnet process, feeds it a file of typed commands and
 * returns everything it printed. Each instance owns a fresh folder under
 * TestEnvironment.SavesRoot. That folder holds the command file and is passed as XDG_CONFIG_HOME,
 * so whatever the player writes under that variable stays within this session.
 */
using System;
using System.Diagnostics;
using System.IO;

namespace Game.Tests.Jobs
{
    // Runs the game as the player starts it (stubs/UnityPlayer, a process of its own: the game's state is static) on typed commands.
    internal sealed class PlayerSession
    {
        /// <summary>
        /// A new GUID-named folder per instance keeps sessions that run side by side from sharing
        /// command files or saved data.
        /// </summary>
        public readonly string Saves = Path.Combine(TestEnvironment.SavesRoot, Guid.NewGuid().ToString("N"));

        public string SavesFolder
        {
            get { return Path.Combine(Saves, "DraculasLair"); }
        }

        public string run(params string[] commands)
        {
            return runWith("", commands);
        }

        public string runWith(string playerOptions, params string[] commands)
        {
            Directory.CreateDirectory(Saves);
            string commandFile = Path.Combine(Saves, "commands.txt");
            File.WriteAllLines(commandFile, commands);
            // The configuration name comes from the test assembly's folder. For a base directory
            // ending in bin/Debug/net10.0/, TrimEnd drops the final separator so Parent is "Debug"
            // rather than "net10.0". The stub must therefore be built in the same configuration as
            // the tests.
            string player = Path.Combine(Path.GetDirectoryName(Directory.GetCurrentDirectory()), "stubs", "UnityPlayer", "bin",
                new DirectoryInfo(AppContext.BaseDirectory.TrimEnd(Path.DirectorySeparatorChar)).Parent.Name, "net10.0", "UnityPlayer.dll");
            // The player path and the command file are quoted. The options are inserted as they
            // are, so options containing spaces arrive as several arguments.
            ProcessStartInfo start = new ProcessStartInfo("dotnet", "\"" + player + "\" " + playerOptions + " \"" + commandFile + "\"")
            {
                RedirectStandardOutput = true,
                RedirectStandardError = true,
                UseShellExecute = false
            };
            start.Environment["XDG_CONFIG_HOME"] = Saves;
            using (Process process = Process.Start(start))
            {
                string error = null;
                // Stderr is read asynchronously while stdout is read to its end, so a full stderr
                // pipe cannot block the child. Appending to a null string yields the text alone,
                // so error needs no initial value.
                process.ErrorDataReceived += (sender, e) => { if (e.Data != null) error += e.Data + "\n"; };
                process.BeginErrorReadLine();
                string output = process.StandardOutput.ReadToEnd();
                // Waits at most 180 seconds and kills a player that is still running; whatever was
                // captured is returned either way.
                if (!process.WaitForExit(180000))
                {
                    process.Kill();
                }
                return output + error;
            }
        }
    }
}
