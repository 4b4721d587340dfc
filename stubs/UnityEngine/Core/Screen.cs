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

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            ourWidth = Math.Max(1, width);
            ourHeight = Math.Max(1, height);
            fullScreen = fullscreen;
        }
    }
}
