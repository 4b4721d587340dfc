// Stand-in for Unity's UnityEngine.Application: a standalone player whose data lives under the working directory (src/).
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static event LogCallback logMessageReceivedThreaded;

        internal static bool hasLogListeners { get { return logMessageReceived != null || logMessageReceivedThreaded != null; } }

        internal static void raiseLogMessage(string condition, string stackTrace, LogType type)
        {
            if (logMessageReceived != null) logMessageReceived(condition, stackTrace, type);
            if (logMessageReceivedThreaded != null) logMessageReceivedThreaded(condition, stackTrace, type);
        }

        public static bool isPlaying { get { return true; } }

        public static bool isEditor { get { return false; } }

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

        public static int targetFrameRate { get; set; } = -1;

        public static string productName { get; set; } = "Dracula";

        public static string companyName { get; set; } = "DefaultCompany";

        public static void OpenURL(string url)
        {
            Debug.Log("[Application.OpenURL] " + url);
        }
    }
}
