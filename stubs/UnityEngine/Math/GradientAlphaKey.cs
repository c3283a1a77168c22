// Stand-in for Unity's engine (UnityEngine.GradientAlphaKey): one alpha key of a colour gradient.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;
    }
}
