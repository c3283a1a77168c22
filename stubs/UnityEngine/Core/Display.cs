// Stand-in for Unity's engine (UnityEngine): Display. A player here has one display, the size of Screen
// when first asked for; SetRenderingResolution keeps the size it is asked to render at (nothing is shown).
namespace UnityEngine
{
    public class Display
    {
        static Display[] s_Displays;

        Display(int width, int height)
        {
            renderingWidth = width;
            renderingHeight = height;
        }

        public static Display[] displays => s_Displays ?? (s_Displays = new[] { new Display(Screen.width, Screen.height) });

        public int renderingWidth { get; private set; }

        public int renderingHeight { get; private set; }

        public void SetRenderingResolution(int w, int h)
        {
            renderingWidth = w;
            renderingHeight = h;
        }
    }
}
