// Stand-in for UnityEngine.Rendering.PostProcessing.PostProcessEffectSettings and the built-in effects of Post
// Processing Stack v2 that the project asks a profile about. They hold no parameters: none is read.
namespace UnityEngine.Rendering.PostProcessing
{
    public class PostProcessEffectSettings : ScriptableObject
    {
    }

    public sealed class AmbientOcclusion : PostProcessEffectSettings
    {
    }

    public sealed class AutoExposure : PostProcessEffectSettings
    {
    }

    public sealed class Bloom : PostProcessEffectSettings
    {
    }

    public sealed class ChromaticAberration : PostProcessEffectSettings
    {
    }

    public sealed class ColorGrading : PostProcessEffectSettings
    {
    }

    public sealed class DepthOfField : PostProcessEffectSettings
    {
    }

    public sealed class Grain : PostProcessEffectSettings
    {
    }

    public sealed class LensDistortion : PostProcessEffectSettings
    {
    }

    public sealed class MotionBlur : PostProcessEffectSettings
    {
    }

    public sealed class ScreenSpaceReflections : PostProcessEffectSettings
    {
    }

    public sealed class Vignette : PostProcessEffectSettings
    {
    }
}
