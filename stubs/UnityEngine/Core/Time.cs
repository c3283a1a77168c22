// Stand-in for Unity's engine (UnityEngine): Time, moved on by EngineLoop.RunFrame.
using System.Diagnostics;

namespace UnityEngine
{
    public static class Time
    {
        static readonly Stopwatch s_Clock = Stopwatch.StartNew();
        static float s_TimeScale = 1f;

        public static float time { get; private set; }
        public static double timeAsDouble => time;
        public static float deltaTime { get; private set; }
        public static float unscaledTime { get; private set; }
        public static double unscaledTimeAsDouble => unscaledTime;
        public static float unscaledDeltaTime { get; private set; }
        public static float smoothDeltaTime { get; private set; }
        public static float timeSinceLevelLoad => time - levelLoadTime;
        internal static float levelLoadTime { get; set; }
        public static int frameCount { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float fixedUnscaledDeltaTime => fixedDeltaTime;
        public static float fixedTime { get; internal set; }
        public static bool inFixedTimeStep { get; internal set; }
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static float captureDeltaTime { get; set; }
        public static int captureFramerate
        {
            get => captureDeltaTime > 0f ? (int)System.Math.Round(1f / captureDeltaTime) : 0;
            set => captureDeltaTime = value > 0 ? 1f / value : 0f;
        }
        public static float realtimeSinceStartup => (float)s_Clock.Elapsed.TotalSeconds;
        public static double realtimeSinceStartupAsDouble => s_Clock.Elapsed.TotalSeconds;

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
            if (captureDeltaTime > 0f) unscaled = captureDeltaTime;
            frameCount++;
            unscaledDeltaTime = unscaled;
            unscaledTime += unscaled;
            deltaTime = unscaled * s_TimeScale;
            time += deltaTime;
            smoothDeltaTime = frameCount == 1 ? deltaTime : smoothDeltaTime + (deltaTime - smoothDeltaTime) * 0.2f;
        }
    }
}
