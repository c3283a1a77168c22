// Stand-in for Unity's engine (UnityEngine.ParticleSystem): play state, time and the main and emission
// settings the code reads. No particle is simulated or drawn.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class ParticleSystem : Component
    {
        bool m_Loop = true;
        /// <summary>
        /// Only stored here, as is the simulation speed. A new system starts neither playing nor
        /// paused, while Unity starts a system with playOnAwake set when it awakes.
        /// </summary>
        bool m_PlayOnAwake = true;
        float m_SimulationSpeed = 1f;
        float m_Duration = 5f;
        MinMaxCurve m_StartLifetime = new MinMaxCurve(5f);
        /// <summary>
        /// Nothing here adds a burst, so the emission module reports none, whereas in Unity the
        /// bursts set on the system are listed.
        /// </summary>
        readonly List<Burst> m_Bursts = new List<Burst>();

        /// <summary>
        /// Playing never moves time here. It changes only through this setter, Simulate, Clear and
        /// Stop with StopEmittingAndClear, while Unity advances it each frame while the system
        /// plays.
        /// </summary>
        public float time { get; set; }
        public bool isPlaying { get; private set; }
        public bool isPaused { get; private set; }

        public MainModule main => new MainModule(this);
        public EmissionModule emission => new EmissionModule(this);

        IEnumerable<ParticleSystem> Systems(bool withChildren)
            => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };

        public void Play(bool withChildren = true)
        {
            foreach (var s in Systems(withChildren))
            {
                s.isPlaying = true;
                s.isPaused = false;
            }
        }

        public void Pause(bool withChildren = true)
        {
            foreach (var s in Systems(withChildren).Where(s => s.isPlaying))
            {
                s.isPlaying = false;
                s.isPaused = true;
            }
        }

        public void Stop(bool withChildren = true, ParticleSystemStopBehavior stopBehavior = ParticleSystemStopBehavior.StopEmitting)
        {
            foreach (var s in Systems(withChildren))
            {
                s.isPlaying = false;
                s.isPaused = false;
                if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear)
                    s.time = 0f;
            }
        }

        public void Clear(bool withChildren = true)
        {
            foreach (var s in Systems(withChildren))
                s.time = 0f;
        }

        /// <summary>Moves the systems to <paramref name="t"/> seconds (from the start when restarting) and leaves them paused, as Unity does.</summary>
        public void Simulate(float t, bool withChildren = true, bool restart = true, bool fixedTimeStep = true)
        {
            foreach (var s in Systems(withChildren))
            {
                float to = (restart ? 0f : s.time) + t;
                s.time = s.m_Loop || to <= s.m_Duration ? (s.m_Duration > 0f ? to % s.m_Duration : 0f) : s.m_Duration;
                s.isPlaying = false;
                s.isPaused = true;
            }
        }

        public struct MainModule
        {
            readonly ParticleSystem m_System;

            internal MainModule(ParticleSystem system)
            {
                m_System = system;
            }

            public bool loop { get => m_System.m_Loop; set => m_System.m_Loop = value; }
            public float duration { get => m_System.m_Duration; set => m_System.m_Duration = value; }
            public MinMaxCurve startLifetime { get => m_System.m_StartLifetime; set => m_System.m_StartLifetime = value; }
            public bool playOnAwake { get => m_System.m_PlayOnAwake; set => m_System.m_PlayOnAwake = value; }
            public float simulationSpeed { get => m_System.m_SimulationSpeed; set => m_System.m_SimulationSpeed = value; }
        }

        public struct EmissionModule
        {
            readonly ParticleSystem m_System;

            internal EmissionModule(ParticleSystem system)
            {
                m_System = system;
            }

            public int burstCount => m_System.m_Bursts.Count;
            public Burst GetBurst(int index) => m_System.m_Bursts[index];
        }

        public struct Burst
        {
            public float time { get; set; }
        }

        public struct MinMaxCurve
        {
            public MinMaxCurve(float constant) : this()
            {
                mode = ParticleSystemCurveMode.Constant;
                constantMax = constant;
            }

            public ParticleSystemCurveMode mode { get; set; }
            public float constantMax { get; set; }
            /// <summary>The value in Constant mode; the same field as constantMax, as in Unity.</summary>
            public float constant { get => constantMax; set => constantMax = value; }
        }
    }

    public enum ParticleSystemCurveMode
    {
        Constant = 0,
        Curve = 1,
        TwoCurves = 2,
        TwoConstants = 3
    }

    public enum ParticleSystemStopBehavior
    {
        StopEmittingAndClear = 0,
        StopEmitting = 1
    }
}
