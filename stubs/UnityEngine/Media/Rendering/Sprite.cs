// Stand-in for Unity's engine (UnityEngine.Sprite): a rectangle of a texture. Sprites come from assets,
// and no asset is loaded here, so none is made.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        Sprite() { }

        /// <summary>The sprite's area of the texture, in pixels.</summary>
        public Rect rect { get; private set; }
    }
}
