// Stand-in for Unity's engine (UnityEngine.Gradient): the alpha keys, kept in time order. Nothing is drawn
// with them.
using System.Linq;

namespace UnityEngine
{
    public class Gradient
    {
        GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey { alpha = 1f, time = 0f }, new GradientAlphaKey { alpha = 1f, time = 1f } };

        public GradientAlphaKey[] alphaKeys
        {
            get => (GradientAlphaKey[])m_AlphaKeys.Clone();
            set => m_AlphaKeys = (value ?? new GradientAlphaKey[0]).OrderBy(k => k.time).ToArray();
        }
    }
}
