// Stand-in for Unity's UnityEngine.Cursor: keeps the cursor texture it is given.
namespace UnityEngine
{
    public enum CursorMode
    {
        Auto = 0,
        ForceSoftware = 1
    }

    public static class Cursor
    {
        /// <summary>The texture last given to SetCursor (null = the system cursor); stand-in API for the player.</summary>
        public static Texture2D standInTexture { get; private set; }

        public static Vector2 standInHotspot { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            standInTexture = texture;
            standInHotspot = hotspot;
        }
    }
}
