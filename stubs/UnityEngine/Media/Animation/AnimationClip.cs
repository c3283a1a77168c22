// Stand-in for Unity's engine (UnityEngine.Motion, AnimationClip): a clip keeps its curves by bound
// property, and its length and root-motion facts are worked out from them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Motion : Object
    {
        public virtual float averageDuration => 0f;
        public virtual float averageAngularSpeed => 0f;
        public virtual Vector3 averageSpeed => Vector3.zero;
        public virtual float apparentSpeed => averageSpeed.magnitude;
        public virtual bool isLooping => false;
        public bool legacy { get; set; }
        /// <summary>Humanoid (muscle) motion; none here, as clips hold generic curves only.</summary>
        public bool isHumanMotion => false;
    }

    public sealed class AnimationClip : Motion
    {
        readonly Dictionary<(string path, Type type, string property), AnimationCurve> m_Curves
            = new Dictionary<(string, Type, string), AnimationCurve>();

        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }
        public Bounds localBounds { get; set; }

        /// <summary>Binds a curve to a property of the object at <paramref name="relativePath"/>; a null curve removes it.</summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            var key = (relativePath ?? "", type, propertyName);
            if (curve == null) m_Curves.Remove(key);
            else m_Curves[key] = curve;
        }

        public float length => m_Curves.Values.Where(c => c.length > 0).Select(c => c[c.length - 1].time).DefaultIfEmpty(0f).Max();
        public bool empty => m_Curves.Count == 0;

        bool IsRoot((string path, Type type, string property) k) => k.path == "" && k.type == typeof(Transform);

        /// <summary>Curves moving the root transform.</summary>
        public bool hasRootCurves => m_Curves.Keys.Any(IsRoot);
        public bool hasGenericRootTransform => hasRootCurves;
        public bool hasMotionCurves => hasRootCurves;
        public bool hasMotionFloatCurves => m_Curves.Keys.Any(k => k.path == "" && k.type == typeof(Animator));
        public bool humanMotion => isHumanMotion;

        public override bool isLooping => wrapMode == WrapMode.Loop || wrapMode == WrapMode.PingPong;
        public override float averageDuration => length;

        /// <summary>The root's move over the clip, per second.</summary>
        public override Vector3 averageSpeed
        {
            get
            {
                if (length <= 0f) return Vector3.zero;
                float Delta(string p) => m_Curves.TryGetValue(("", typeof(Transform), p), out var c) && c.length > 0 ? c.Evaluate(length) - c.Evaluate(c[0].time) : 0f;
                return new Vector3(Delta("localPosition.x"), Delta("localPosition.y"), Delta("localPosition.z")) / length;
            }
        }
    }
}
