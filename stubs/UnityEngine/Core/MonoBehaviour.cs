// Stand-in for Unity's engine (UnityEngine): MonoBehaviour, a script whose messages (Awake, OnEnable, Start,
// Update, LateUpdate, OnDisable, OnDestroy, ...) are found by reflection at any access level and called as Unity
// calls them, driven by EngineLoop; an exception in one is logged with Debug.LogException and the rest goes on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool m_Awoken;
        internal bool m_Started;
        internal bool m_OnEnableCalled;
        internal readonly List<Coroutine> m_Coroutines = new List<Coroutine>();

        public static void print(object message) => Debug.Log(message);

        // ---------------- messages ----------------

        static readonly Dictionary<(Type, string), MethodInfo> s_Messages = new Dictionary<(Type, string), MethodInfo>();

        // the message method of that name taking no argument, in the type or a base
        internal static MethodInfo FindMessage(Type type, string name)
        {
            var key = (type, name);
            if (s_Messages.TryGetValue(key, out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == 0);
                if (found != null) break;
            }
            s_Messages[key] = found;
            return found;
        }

        // calls the message if target has it; an exception in it is logged (the answer is then null)
        internal static object Send(Object target, string name)
        {
            var m = FindMessage(target.GetType(), name);
            if (m == null) return null;
            try
            {
                return m.Invoke(target, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        // calls a message if the script has it; an IEnumerator one starts as a coroutine
        internal void CallMessage(string name)
        {
            if (Send(this, name) is IEnumerator routine && IsAlive(this)) StartCoroutine(routine);
        }

        internal void CallAwake()
        {
            if (m_Awoken) return;
            m_Awoken = true;
            CallMessage("Awake");
        }

        internal void CallEnable()
        {
            if (m_OnEnableCalled) return;
            m_OnEnableCalled = true;
            CallMessage("OnEnable");
        }

        internal void CallDisable()
        {
            if (!m_OnEnableCalled) return;
            m_OnEnableCalled = false;
            CallMessage("OnDisable");
        }

        internal void CallDestroy()
        {
            StopAllCoroutines();
            EngineLoop.Unregister(this);
            if (m_Awoken) CallMessage("OnDestroy");
        }

        // ---------------- coroutines ----------------

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            if (!IsAlive(this) || !gameObject.activeInHierarchy)
            {
                Debug.LogError($"Coroutine couldn't be started because the the game object '{(IsAlive(this) ? name : "")}' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            m_Coroutines.Add(co);
            EngineLoop.AddCoroutine(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.Stop();
        }

        public void StopAllCoroutines()
        {
            foreach (var co in m_Coroutines.ToArray()) co.Stop();
        }
    }

    public class UnityException : Exception
    {
        public UnityException(string message) : base(message) { }
    }
}
