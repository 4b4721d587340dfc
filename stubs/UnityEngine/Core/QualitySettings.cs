// Stand-in for Unity's UnityEngine.QualitySettings: held values only.
namespace UnityEngine
{
    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
        }
    }
}
