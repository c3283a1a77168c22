// Stand-in for UnityEngine.TextCore.LowLevel.GlyphRenderMode (UnityEngine.TextCoreFontEngineModule), with Unity's values.
namespace UnityEngine.TextCore.LowLevel
{
    public enum GlyphRenderMode
    {
        SDFAA = 4165,
    }
}
