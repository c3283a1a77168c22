// Stand-in for Unity's engine (UnityEngine): SystemInfo. Nothing is rendered here: the graphics device is
// the null device Unity reports when it runs without graphics.
namespace UnityEngine
{
    public static class SystemInfo
    {
        public static string graphicsDeviceVersion => "Null Device";
    }
}
