// Stand-in for Unity's engine (UnityEngine.AudioClip): interleaved float samples with their channel count
// and frequency, as AudioClip.Create makes them and GetData/SetData read and write them.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        float[] m_Data;

        AudioClip() { }

        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length => frequency == 0 ? 0f : (float)samples / frequency;

        /// <param name="lengthSamples">Samples per channel.</param>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0) throw new ArgumentException("Length of created clip must be larger than 0");
            if (channels <= 0) throw new ArgumentException("Number of channels in created clip must be greater than 0");
            if (frequency <= 0) throw new ArgumentException("Frequency in created clip must be greater than 0");
            return new AudioClip
            {
                name = name,
                samples = lengthSamples,
                channels = channels,
                frequency = frequency,
                m_Data = new float[lengthSamples * channels]
            };
        }

        /// <summary>Fills <paramref name="data"/> with interleaved samples from the sample offset, wrapping round at the end as Unity does.</summary>
        public bool GetData(float[] data, int offsetSamples)
        {
            if (data == null || m_Data.Length == 0) return false;
            int start = Mod(offsetSamples * channels, m_Data.Length);
            for (int i = 0; i < data.Length; i++)
                data[i] = m_Data[(start + i) % m_Data.Length];
            return true;
        }

        /// <summary>Writes interleaved samples from the sample offset, wrapping round at the end.</summary>
        public bool SetData(float[] data, int offsetSamples)
        {
            if (data == null || m_Data.Length == 0) return false;
            int start = Mod(offsetSamples * channels, m_Data.Length);
            for (int i = 0; i < data.Length && i < m_Data.Length; i++)
                m_Data[(start + i) % m_Data.Length] = data[i];
            return true;
        }

        static int Mod(int a, int n) => ((a % n) + n) % n;
    }

    public enum AudioType
    {
        UNKNOWN = 0,
        ACC = 1,
        AIFF = 2,
        IT = 10,
        MOD = 12,
        MPEG = 13,
        OGGVORBIS = 14,
        S3M = 17,
        WAV = 20,
        XM = 21,
        XMA = 22,
        VAG = 23,
        AUDIOQUEUE = 24
    }
}
