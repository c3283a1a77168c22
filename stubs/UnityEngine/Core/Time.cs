// Stand-in for Unity's engine (UnityEngine): Time, moved on by EngineLoop.RunFrame. Inside FixedUpdate,
// time and deltaTime answer the fixed step's, as in Unity.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();

        // no time scale is set here: the scaled time is the unscaled one
        public static float time => inFixedTimeStep ? fixedTime : unscaledTime;

        public static float deltaTime => inFixedTimeStep ? fixedDeltaTime : unscaledDeltaTime;

        public static float unscaledTime { get; private set; }

        public static float unscaledDeltaTime { get; private set; }

        public static int frameCount { get; private set; }

        public static float fixedDeltaTime { get; set; } = 0.02f;

        public static float fixedTime { get; private set; }

        internal static bool inFixedTimeStep { get; private set; }

        // a frame longer than this (a stall) counts as this long
        public static float maximumDeltaTime { get; set; } = 1f / 3f;

        // when set, each frame lasts 1/captureFramerate s whatever the real time (a non-realtime capture sets it)
        public static int captureFramerate { get; set; }

        internal static double realtimeSinceStartupAsDouble => s_Clock.Elapsed.TotalSeconds;

        internal static void Advance(float unscaled)
        {
            frameCount++;
            if (captureFramerate > 0) unscaled = 1f / captureFramerate;
            unscaledDeltaTime = unscaled;
            unscaledTime += unscaled;
        }

        // the fixed steps due by this frame's time; EngineLoop calls FixedUpdate once for each
        internal static bool NextFixedStep()
        {
            if (fixedDeltaTime <= 0f || fixedTime + fixedDeltaTime > unscaledTime) return false;
            fixedTime += fixedDeltaTime;
            inFixedTimeStep = true;
            return true;
        }

        internal static void EndFixedStep() => inFixedTimeStep = false;
    }
}
