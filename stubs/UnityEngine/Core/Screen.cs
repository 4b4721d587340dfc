// Stand-in for Unity's UnityEngine.Screen: a 1024x768 window by default, changed by SetResolution.
using System;

namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }

        public override string ToString()
        {
            return width + " x " + height + " @ " + refreshRate + "Hz";
        }
    }

    public static class Screen
    {
        private static int ourWidth = 1024;
        private static int ourHeight = 768;

        public static int width { get { return ourWidth; } }

        public static int height { get { return ourHeight; } }

        // As the Unity player: the fullscreen mode is kept in the player's prefs and is back at the next start.
        private const string FullscreenPref = "Screenmanager Fullscreen mode";

        public static bool fullScreen
        {
            get { return PlayerPrefs.GetInt(FullscreenPref, 0) == 1; }
            set
            {
                PlayerPrefs.SetInt(FullscreenPref, value ? 1 : 0);
                PlayerPrefs.Save();
            }
        }

        public static float dpi { get { return 96f; } }

        public static int sleepTimeout { get; set; }

        public static bool autorotateToPortrait { get; set; }

        public static Rect safeArea { get { return new Rect(0f, 0f, ourWidth, ourHeight); } }

        public static Resolution currentResolution
        {
            get
            {
                Resolution r = new Resolution();
                r.width = ourWidth;
                r.height = ourHeight;
                r.refreshRate = 60;
                return r;
            }
        }

        public static Resolution[] resolutions
        {
            get
            {
                int[,] sizes = { { 800, 600 }, { 1024, 768 }, { 1280, 720 }, { 1366, 768 }, { 1600, 900 }, { 1920, 1080 } };
                Resolution[] result = new Resolution[sizes.GetLength(0)];
                for (int i = 0; i < result.Length; i++)
                {
                    result[i].width = sizes[i, 0];
                    result[i].height = sizes[i, 1];
                    result[i].refreshRate = 60;
                }
                return result;
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            ourWidth = Math.Max(1, width);
            ourHeight = Math.Max(1, height);
            fullScreen = fullscreen;
        }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            SetResolution(width, height, fullscreen);
        }

        /// <summary>Stand-in API for the player: sets the window size without touching fullScreen.</summary>
        public static void standInSetSize(int width, int height)
        {
            ourWidth = Math.Max(1, width);
            ourHeight = Math.Max(1, height);
        }
    }
}
