// Stand-in for Unity's UnityEngine.Application: a standalone player whose data lives under the working directory (src/).
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static event LogCallback logMessageReceivedThreaded;

        public static event Action quitting;

        public static event Action<bool> focusChanged;

        internal static bool hasLogListeners { get { return logMessageReceived != null || logMessageReceivedThreaded != null; } }

        internal static void raiseLogMessage(string condition, string stackTrace, LogType type)
        {
            if (logMessageReceived != null) logMessageReceived(condition, stackTrace, type);
            if (logMessageReceivedThreaded != null) logMessageReceivedThreaded(condition, stackTrace, type);
        }

        public static bool isPlaying { get { return true; } }

        public static bool isEditor { get { return false; } }

        public static bool isFocused { get { return true; } }

        public static bool isMobilePlatform { get { return false; } }

        public static bool isConsolePlatform { get { return false; } }

        public static bool isBatchMode { get { return false; } }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        /// <summary>The game's data folder: Assets under the working directory (the player runs in src/).</summary>
        public static string dataPath
        {
            get { return Path.Combine(Directory.GetCurrentDirectory(), "Assets").Replace('\\', '/'); }
        }

        /// <summary>A folder under the working directory, created on first use.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
                Directory.CreateDirectory(path);
                return path.Replace('\\', '/');
            }
        }

        public static string streamingAssetsPath
        {
            get { return Path.Combine(Directory.GetCurrentDirectory(), "Assets", "StreamingAssets").Replace('\\', '/'); }
        }

        public static string temporaryCachePath
        {
            get
            {
                string path = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData", "Cache");
                Directory.CreateDirectory(path);
                return path.Replace('\\', '/');
            }
        }

        public static string consoleLogPath { get { return ""; } }

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; } = true;

        public static string version { get; set; } = "1.0";

        public static string unityVersion { get { return "2019.4.0f1"; } }

        public static string productName { get; set; } = "Dracula";

        public static string companyName { get; set; } = "DefaultCompany";

        public static string identifier { get { return "com." + companyName + "." + productName; } }

        public static string buildGUID { get { return ""; } }

        public static int backgroundLoadingPriority { get; set; }

        public static void Quit()
        {
            Quit(0);
        }

        public static void Quit(int exitCode)
        {
            if (PlayerLoop.quitRequested) return;
            PlayerLoop.quitRequested = true;
            exitCodeRequested = exitCode;
            if (quitting != null) quitting();
        }

        /// <summary>The exit code given to Quit (stand-in API for the player).</summary>
        public static int exitCodeRequested { get; private set; }

        public static void OpenURL(string url)
        {
            Debug.Log("[Application.OpenURL] " + url);
        }

        internal static void raiseFocusChanged(bool focused)
        {
            if (focusChanged != null) focusChanged(focused);
        }
    }
}
