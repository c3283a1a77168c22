// Stand-in for Unity's UnityEngine.Events.UnityEventBase: keeps the runtime listeners of a UnityEvent.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
    [Serializable]
    public abstract class UnityEventBase
    {
        [NonSerialized] readonly List<Delegate> m_Listeners = new List<Delegate>();

        protected void AddCall(Delegate call)
        {
            if (call != null) m_Listeners.Add(call);
        }

        protected void RemoveCall(Delegate call)
        {
            // Unity removes every registration of the same target and method.
            m_Listeners.RemoveAll(d => d.Equals(call));
        }

        // Invoke works on a copy, so a listener added or removed while the event runs counts from the next call.
        protected IEnumerable<TDelegate> Calls<TDelegate>() where TDelegate : Delegate
        {
            foreach (var d in m_Listeners.ToArray()) yield return (TDelegate)d;
        }

        public void RemoveAllListeners()
        {
            m_Listeners.Clear();
        }
    }
}
