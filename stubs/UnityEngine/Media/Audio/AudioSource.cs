// Stand-in for Unity's engine (UnityEngine.AudioSource, AudioListener): playback state and settings. The
// play position follows the engine loop's unscaled time and the pitch; no sound is made.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        AudioClip m_Clip;
        bool m_Playing;
        float m_Offset;        // the position when playback (re)started
        float m_StartedAt;     // Time.unscaledTime then
        float m_OneShotsEnd;

        public AudioClip clip
        {
            get => m_Clip;
            set
            {
                m_Clip = value;
                m_Playing = false;
                m_Offset = 0f;
            }
        }

        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public bool ignoreListenerVolume { get; set; }
        public bool spatialize { get; set; }
        public bool spatializePostEffects { get; set; }
        public bool bypassEffects { get; set; }
        public bool bypassListenerEffects { get; set; }
        public bool bypassReverbZones { get; set; }
        public int priority { get; set; } = 128;
        public float panStereo { get; set; }
        public float spatialBlend { get; set; }
        public float reverbZoneMix { get; set; } = 1f;
        public float dopplerLevel { get; set; } = 1f;
        public float spread { get; set; }
        public float minDistance { get; set; } = 1f;
        public float maxDistance { get; set; } = 500f;

        float Length => m_Clip != null ? m_Clip.length : 0f;
        bool Running => m_Playing && m_Clip != null && (loop || Elapsed < Length);
        float Elapsed => m_Offset + (Time.unscaledTime - m_StartedAt) * pitch;

        public bool isPlaying => Running || Time.unscaledTime < m_OneShotsEnd;

        /// <summary>The play position in seconds; back at 0 once a clip that doesn't loop has ended.</summary>
        public float time
        {
            get
            {
                if (!m_Playing) return m_Offset;
                if (!Running) return 0f;
                return loop && Length > 0f ? Elapsed % Length : Elapsed;
            }
            set
            {
                m_Offset = Mathf.Clamp(value, 0f, Length);
                m_StartedAt = Time.unscaledTime;
            }
        }

        public int timeSamples
        {
            get => m_Clip != null ? (int)(time * m_Clip.frequency) : 0;
            set => time = m_Clip != null ? (float)value / m_Clip.frequency : 0f;
        }

        /// <summary>Plays from the set position; from the start when already playing or at the end.</summary>
        public void Play()
        {
            if (m_Clip == null)
            {
                Debug.LogWarning("AudioSource.Play: no clip to play.");
                return;
            }
            if (m_Playing || m_Offset >= Length) m_Offset = 0f;
            m_StartedAt = Time.unscaledTime;
            m_Playing = true;
        }

        public void Pause()
        {
            if (!m_Playing) return;
            m_Offset = time;
            m_Playing = false;
        }

        public void Stop()
        {
            m_Playing = false;
            m_Offset = 0f;
            m_OneShotsEnd = 0f;
        }

        /// <summary>Plays a clip alongside, without changing this source's clip; isPlaying holds until it ends.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null) return;
            float end = Time.unscaledTime + clip.length / Mathf.Max(pitch, 0.0001f);
            if (end > m_OneShotsEnd) m_OneShotsEnd = end;
        }
    }

    /// <summary>The ears of the scene.</summary>
    public sealed class AudioListener : Behaviour
    {
    }
}
