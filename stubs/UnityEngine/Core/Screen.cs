// Stand-in for Unity's engine (UnityEngine): Screen, the size of the player's window (1920x1080 until
// SetResolution changes it); nothing is shown.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get; private set; } = 1920;

        public static int height { get; private set; } = 1080;

        // whether the last SetResolution asked for the full screen
        public static bool fullScreen { get; private set; }

        // the sizes the display supports, smallest first: here only the window's current size
        public static Resolution[] resolutions => new[] { new Resolution { width = width, height = height } };

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }
}
