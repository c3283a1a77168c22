// Stand-in for Unity's engine (UnityEngine): Behaviour, a component that can be enabled and disabled.
namespace UnityEngine
{
    public class Behaviour : Component
    {
        internal bool m_Enabled = true;

        public bool enabled
        {
            get => m_Enabled;
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (m_GameObject == null || !m_GameObject.activeInHierarchy) return;
                if (value)
                {
                    // Awake runs on the first activation of the object, whatever enabled says
                    if (this is MonoBehaviour mb) mb.CallEnable();
                    else OnEnabledChanged(true);
                }
                else
                {
                    if (this is MonoBehaviour mb) mb.CallDisable();
                    else OnEnabledChanged(false);
                }
            }
        }

        public bool isActiveAndEnabled => m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy;

        // for engine behaviours (no script messages): told when they turn on or off
        internal virtual void OnEnabledChanged(bool on) { }
    }
}
