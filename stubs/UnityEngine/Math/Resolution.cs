// Stand-in for Unity's engine (UnityEngine.Resolution): one screen size that the display supports.
namespace UnityEngine
{
    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
    }
}
