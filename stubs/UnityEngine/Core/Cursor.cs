// Stand-in for Unity's engine (UnityEngine): Cursor, keeping what the scripts set (no pointer is drawn).
namespace UnityEngine
{
    public enum CursorMode
    {
        Auto = 0,
        ForceSoftware = 1
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;

        // the image, hotspot and mode last set
        internal static Texture2D texture { get; private set; }
        internal static Vector2 hotspot { get; private set; }
        internal static CursorMode mode { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Cursor.texture = texture;
            Cursor.hotspot = hotspot;
            mode = cursorMode;
        }
    }
}
