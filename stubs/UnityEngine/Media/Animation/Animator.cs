// Stand-in for Unity's engine (UnityEngine.Animator, Animation): the parameters and the state the code
// sets (triggers stay set until reset, as with no transition to use them). No pose is computed.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Animator : Behaviour
    {
        // The parameters met so far (a controller asset would declare them), each with its value.
        // A list of plain objects, so that Instantiate gives the copy parameters of its own.
        List<AnimatorControllerParameter> m_Parameters = new List<AnimatorControllerParameter>();

        public float speed { get; set; } = 1f;
        public bool applyRootMotion { get; set; }

        /// <summary>The state last played or faded to, and where in it (0-1).</summary>
        internal string currentState { get; private set; }
        internal float normalizedTime { get; private set; }

        public AnimatorControllerParameter[] parameters => m_Parameters.ToArray();

        void Set(string name, AnimatorControllerParameterType type, float value)
        {
            var p = m_Parameters.Find(x => x.name == name);
            if (p == null)
                m_Parameters.Add(p = new AnimatorControllerParameter { name = name, type = type });
            else if (p.type != type)
            {
                Debug.LogWarning("Parameter '" + name + "' is a " + p.type + ", not a " + type + ".");
                return;
            }
            p.value = value;
        }

        float Get(string name) => m_Parameters.Find(x => x.name == name)?.value ?? 0f;

        public void SetFloat(string name, float value) => Set(name, AnimatorControllerParameterType.Float, value);
        public float GetFloat(string name) => Get(name);
        public void SetInteger(string name, int value) => Set(name, AnimatorControllerParameterType.Int, value);
        public void SetBool(string name, bool value) => Set(name, AnimatorControllerParameterType.Bool, value ? 1f : 0f);
        /// <summary>Stays set until reset, as no transition here uses it up.</summary>
        public void SetTrigger(string name) => Set(name, AnimatorControllerParameterType.Trigger, 1f);
        public void ResetTrigger(string name) => Set(name, AnimatorControllerParameterType.Trigger, 0f);

        /// <summary>Back to the parameters' default values and no state.</summary>
        public void Rebind()
        {
            foreach (var p in m_Parameters)
                p.value = p.type == AnimatorControllerParameterType.Float ? p.defaultFloat
                    : p.type == AnimatorControllerParameterType.Int ? p.defaultInt
                    : p.defaultBool ? 1f : 0f;
            currentState = null;
            normalizedTime = 0f;
        }

        public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity)
        {
            currentState = stateName;
            this.normalizedTime = float.IsNegativeInfinity(normalizedTime) ? 0f : normalizedTime;
        }

        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer = -1, float normalizedTimeOffset = float.NegativeInfinity)
            => Play(stateName, layer, normalizedTimeOffset);
    }

    [System.Serializable]
    public class AnimatorControllerParameter
    {
        public string name { get; set; }
        public AnimatorControllerParameterType type { get; set; }
        public float defaultFloat { get; set; }
        public int defaultInt { get; set; }
        public bool defaultBool { get; set; }
        internal float value;
    }

    public enum AnimatorControllerParameterType
    {
        Float = 1,
        Int = 3,
        Bool = 4,
        Trigger = 9
    }

    /// <summary>The legacy animation component: its clip and the one playing.</summary>
    public sealed class Animation : Behaviour
    {
        public AnimationClip clip { get; set; }
        internal string playing { get; private set; }

        public bool isPlaying => playing != null;

        public bool Play(string animation)
        {
            if (clip == null || clip.name != animation)
            {
                Debug.LogError("The animation state " + animation + " could not be played because it couldn't be found!");
                return false;
            }
            playing = animation;
            return true;
        }

        public void CrossFade(string animation, float fadeLength = 0.3f) => Play(animation);
    }
}
