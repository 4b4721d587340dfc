// Stand-in for Unity's UnityEngine.QualitySettings: held values only.
using System;

namespace UnityEngine
{
    public static class QualitySettings
    {
        private static readonly string[] ourNames = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        private static int ourLevel = 5;

        public static int vSyncCount { get; set; } = 1;
        public static int antiAliasing { get; set; }
        public static int pixelLightCount { get; set; } = 4;
        public static int masterTextureLimit { get; set; }
        public static float lodBias { get; set; } = 1f;
        public static bool softParticles { get; set; }
        public static float shadowDistance { get; set; } = 150f;

        public static string[] names { get { return (string[])ourNames.Clone(); } }

        public static int GetQualityLevel() { return ourLevel; }

        public static void SetQualityLevel(int index) { SetQualityLevel(index, true); }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            ourLevel = Math.Max(0, Math.Min(ourNames.Length - 1, index));
        }

        public static void IncreaseLevel() { SetQualityLevel(ourLevel + 1); }
        public static void DecreaseLevel() { SetQualityLevel(ourLevel - 1); }
    }
}
