// Stand-in for Unity's UnityEngine.UI.ToggleGroup: at most one of its toggles is on; with allowSwitchOff false, one stays on.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [DisallowMultipleComponent]
    public class ToggleGroup : UIBehaviour
    {
        [SerializeField] bool m_AllowSwitchOff;

        readonly List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff
        {
            get => m_AllowSwitchOff;
            set => m_AllowSwitchOff = value;
        }

        internal void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle)) m_Toggles.Add(toggle);
        }

        internal void UnregisterToggle(Toggle toggle)
        {
            m_Toggles.Remove(toggle);
        }

        // Turns every other toggle of the group off.
        internal void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            if (!m_Toggles.Contains(toggle)) return;
            foreach (var other in m_Toggles.ToArray())
            {
                if (other == toggle) continue;
                if (sendCallback) other.isOn = false;
                else other.SetIsOnWithoutNotify(false);
            }
        }

        internal bool AnyTogglesOn() => m_Toggles.Any(t => t.isOn);

        protected override void Start()
        {
            base.Start();
            EnsureValidState();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            EnsureValidState();
        }

        // With no switch-off allowed one toggle is on; never more than one.
        void EnsureValidState()
        {
            if (!allowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0) m_Toggles[0].isOn = true;
            var on = m_Toggles.Where(t => t.isOn).ToList();
            if (on.Count > 1)
            {
                var first = on[0];
                foreach (var t in on)
                {
                    if (t != first) t.isOn = false;
                }
            }
        }
    }
}
