// Stand-in for UnityEngine.Rendering.PostProcessing.PostProcessProfile (Post Processing Stack v2): the asset
// that lists the effects (their settings) a volume applies.
using System.Collections.Generic;

namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessProfile : ScriptableObject
    {
        public List<PostProcessEffectSettings> settings = new List<PostProcessEffectSettings>();

        public bool HasSettings<T>() where T : PostProcessEffectSettings
        {
            return settings.Exists(s => s != null && s.GetType() == typeof(T));
        }
    }
}
