// Stand-in for Unity's engine (UnityEngine): Time, moved on by EngineLoop.RunFrame. Inside FixedUpdate,
// time and deltaTime answer the fixed step's, as in Unity.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        static float s_TimeScale = 1f;
        static float s_Time;
        static float s_DeltaTime;

        public static float time => inFixedTimeStep ? fixedTime : s_Time;

        public static float deltaTime => inFixedTimeStep ? fixedDeltaTime : s_DeltaTime;

        public static float unscaledTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static int frameCount { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedTime { get; private set; }

        internal static bool inFixedTimeStep { get; private set; }

        // a frame longer than this (a stall) counts as this long
        public static float maximumDeltaTime { get; set; } = 1f / 3f;

        public static float realtimeSinceStartup => (float)s_Clock.Elapsed.TotalSeconds;

        internal static double realtimeSinceStartupAsDouble => s_Clock.Elapsed.TotalSeconds;

        public static float timeScale
        {
            get => s_TimeScale;
            set
            {
                if (value < 0f) throw new System.ArgumentException("Time.timeScale is out of range. The value must be positive.");
                s_TimeScale = value;
            }
        }

        internal static void Advance(float unscaled)
        {
            frameCount++;
            unscaledDeltaTime = unscaled;
            unscaledTime += unscaled;
            s_DeltaTime = unscaled * s_TimeScale;
            s_Time += s_DeltaTime;
        }

        // the fixed steps due by this frame's time; EngineLoop calls FixedUpdate once for each
        internal static bool NextFixedStep()
        {
            if (fixedDeltaTime <= 0f || fixedTime + fixedDeltaTime > s_Time) return false;
            fixedTime += fixedDeltaTime;
            inFixedTimeStep = true;
            return true;
        }

        internal static void EndFixedStep() => inFixedTimeStep = false;
    }
}
