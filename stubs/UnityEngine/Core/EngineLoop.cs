// Stand-in for Unity's engine (UnityEngine): EngineLoop is the stand-in's own entry point, not a Unity API.
// The start program and the tests call EngineLoop.RunFrame() (or RunFrame(deltaTime)) to run ONE frame, in
// Unity's order: Time moves on; Start for the scripts that haven't started; FixedUpdate for each fixed step;
// Update; the coroutines that are due; LateUpdate; OnGUI; coroutines waiting for the end of the frame;
// then the objects given to Destroy go, and the scenes asked for with SceneManager.LoadScene are loaded.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class EngineLoop
    {
        // one frame at a time, and no script list changed by another thread in the middle of one
        static readonly object s_Lock = new object();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        static double s_LastRealtime = -1;

        // runs one frame, its length the real time since the last one (at most Time.maximumDeltaTime)
        public static void RunFrame()
        {
            double now = Time.realtimeSinceStartupAsDouble;
            float dt = s_LastRealtime < 0 ? Time.fixedDeltaTime : (float)(now - s_LastRealtime);
            RunFrame(Math.Min(dt, Time.maximumDeltaTime));
        }

        // runs one frame of the given (unscaled) length in seconds
        public static void RunFrame(float deltaTime)
        {
            lock (s_Lock) Frame(deltaTime);
        }

        static void Frame(float deltaTime)
        {
            s_LastRealtime = Time.realtimeSinceStartupAsDouble;
            Time.Advance(Math.Max(0f, deltaTime));
            Input.BeginFrame();

            foreach (var mb in Snapshot())
                if (!mb.m_Started && Runs(mb))
                {
                    mb.m_Started = true;
                    mb.CallMessage("Start");
                }

            // as many fixed steps as fit in the time gone by, at most 8 a frame (then the fixed clock catches up)
            for (int steps = 0; Time.NextFixedStep(); steps++)
            {
                if (steps < 8)
                    foreach (var mb in Snapshot())
                        if (mb.m_Started && Runs(mb)) mb.CallMessage("FixedUpdate");
                Time.EndFixedStep();
            }

            foreach (var mb in Snapshot())
                if (mb.m_Started && Runs(mb)) mb.CallMessage("Update");

            foreach (var co in s_Coroutines.ToArray())
                if (co.Ready(false)) co.Step();

            foreach (var mb in Snapshot())
                if (mb.m_Started && Runs(mb)) mb.CallMessage("LateUpdate");

            // the GUI pass (nothing is drawn), then the end of the frame
            foreach (var mb in Snapshot())
                if (mb.m_Started && Runs(mb) && MonoBehaviour.FindMessage(mb.GetType(), "OnGUI") != null)
                {
                    GUILayout.BeginPass();
                    mb.CallMessage("OnGUI");
                }

            foreach (var co in s_Coroutines.ToArray())
                if (co.Ready(true)) co.Step();
            s_Coroutines.RemoveAll(c => c.m_Done);

            Object.ProcessPendingDestroys();
            SceneManagement.SceneManager.LoadPending();
        }

        // runs frames of the given length until the condition holds or the count runs out; true when it held
        public static bool RunUntil(Func<bool> condition, int maxFrames = 1000, float deltaTime = 1f / 60f)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (condition()) return true;
                RunFrame(deltaTime);
            }
            return condition();
        }

        static bool Runs(MonoBehaviour mb) => Object.IsAlive(mb) && mb.enabled && mb.gameObject.activeInHierarchy;

        // the scripts in the order Unity runs them: by DefaultExecutionOrder, then as they were added
        static MonoBehaviour[] Snapshot()
        {
            lock (s_Lock) return s_Behaviours.OrderBy(mb => Order(mb.GetType())).ToArray();
        }

        static readonly Dictionary<Type, int> s_Order = new Dictionary<Type, int>();

        static int Order(Type type)
        {
            if (!s_Order.TryGetValue(type, out var order))
            {
                var attr = (DefaultExecutionOrder)Attribute.GetCustomAttribute(type, typeof(DefaultExecutionOrder), true);
                s_Order[type] = order = attr?.order ?? 0;
            }
            return order;
        }

        internal static void Register(MonoBehaviour mb)
        {
            lock (s_Lock)
                if (!s_Behaviours.Contains(mb)) s_Behaviours.Add(mb);
        }

        internal static void Unregister(MonoBehaviour mb)
        {
            lock (s_Lock) s_Behaviours.Remove(mb);
        }

        internal static void AddCoroutine(Coroutine co)
        {
            lock (s_Lock) s_Coroutines.Add(co);
        }
    }
}
