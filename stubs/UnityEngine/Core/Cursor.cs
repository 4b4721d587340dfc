// Stand-in for Unity's UnityEngine.Cursor: nothing is drawn, so the cursor it is given is not shown.
namespace UnityEngine
{
    public enum CursorMode
    {
        Auto = 0,
        ForceSoftware = 1
    }

    public static class Cursor
    {
        /// <summary>
        /// Empty body: the shown cursor never changes here, whereas Unity shows the given texture.
        /// </summary>
        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
        }
    }
}
