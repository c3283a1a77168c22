// Stand-in for UnityEngine.Networking.DownloadHandlerAudioClip (UnityEngine.UnityWebRequestModule): keeps the
// body and decodes it into an AudioClip once the request is done, by what the bytes are (the AudioType given
// is not trusted): WAV (PCM 8/16/24/32-bit, float 32-bit) is read here and MPEG audio is handed on to NLayer.
// A body in another format (Ogg Vorbis among them) gives no clip.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        private AudioClip m_Clip;
        private bool decoded;

        public DownloadHandlerAudioClip(string url, AudioType audioType) : base(true)
        {
        }

        public AudioClip audioClip
        {
            get
            {
                if (!isDone)
                {
                    return null;
                }
                if (!decoded)
                {
                    decoded = true;
                    m_Clip = Decode(body.ToArray());
                    if (m_Clip == null)
                    {
                        Debug.LogError("Cannot create an AudioClip: unsupported file or audio format");
                    }
                }
                return m_Clip;
            }
        }

        public static AudioClip GetContent(UnityWebRequest www)
        {
            return GetCheckedDownloader<DownloadHandlerAudioClip>(www).audioClip;
        }

        private static AudioClip Decode(byte[] bytes)
        {
            if (bytes.Length >= 4 && Encoding.ASCII.GetString(bytes, 0, 4) == "RIFF")
            {
                return ReadWav(bytes);
            }
            try
            {
                if (IsMpeg(bytes))
                {
                    using (NLayer.MpegFile reader = new NLayer.MpegFile(new MemoryStream(bytes)))
                    {
                        return ToClip(reader.Channels, reader.SampleRate, (buf, n) => reader.ReadSamples(buf, 0, n));
                    }
                }
            }
            catch (Exception)
            {
                // A damaged file gives no clip, as an unreadable one does.
            }
            return null;
        }

        // An ID3 tag or an MPEG audio frame header at the start.
        private static bool IsMpeg(byte[] bytes)
        {
            if (bytes.Length >= 3 && bytes[0] == 'I' && bytes[1] == 'D' && bytes[2] == '3')
            {
                return true;
            }
            return bytes.Length >= 2 && bytes[0] == 0xFF && (bytes[1] & 0xE0) == 0xE0;
        }

        // Reads interleaved float samples to the end through read(buffer, count).
        private static AudioClip ToClip(int channels, int rate, Func<float[], int, int> read)
        {
            if (channels <= 0 || rate <= 0)
            {
                return null;
            }
            List<float> all = new List<float>();
            float[] chunk = new float[4096 * channels];
            int got;
            while ((got = read(chunk, chunk.Length)) > 0)
            {
                for (int i = 0; i < got; i++)
                {
                    all.Add(chunk[i]);
                }
            }
            int frames = all.Count / channels;
            if (frames <= 0)
            {
                return null;
            }
            AudioClip clip = AudioClip.Create("", frames, channels, rate, false);
            clip.SetData(all.GetRange(0, frames * channels).ToArray(), 0);
            return clip;
        }

        // A RIFF/WAVE file into a clip; null when the bytes are no WAV this reads.
        private static AudioClip ReadWav(byte[] bytes)
        {
            if (bytes.Length < 12 || Encoding.ASCII.GetString(bytes, 0, 4) != "RIFF" || Encoding.ASCII.GetString(bytes, 8, 4) != "WAVE")
            {
                return null;
            }
            int format = 0, channels = 0, rate = 0, bits = 0;
            int pos = 12;
            while (pos + 8 <= bytes.Length)
            {
                string id = Encoding.ASCII.GetString(bytes, pos, 4);
                int size = BitConverter.ToInt32(bytes, pos + 4);
                int body = pos + 8;
                if (size < 0 || body + size > bytes.Length)
                {
                    size = bytes.Length - body;
                }
                if (id == "fmt " && size >= 16)
                {
                    format = BitConverter.ToUInt16(bytes, body);
                    channels = BitConverter.ToUInt16(bytes, body + 2);
                    rate = BitConverter.ToInt32(bytes, body + 4);
                    bits = BitConverter.ToUInt16(bytes, body + 14);
                    if (format == 0xFFFE && size >= 26)
                    {
                        // WAVE_FORMAT_EXTENSIBLE: the real format is the first two bytes of the sub-format.
                        format = BitConverter.ToUInt16(bytes, body + 24);
                    }
                }
                else if (id == "data")
                {
                    return ToClip(bytes, body, size, format, channels, rate, bits);
                }
                pos = body + size + (size & 1);
            }
            return null;
        }

        private static AudioClip ToClip(byte[] bytes, int start, int size, int format, int channels, int rate, int bits)
        {
            bool pcm = format == 1 && (bits == 8 || bits == 16 || bits == 24 || bits == 32);
            bool ieee = format == 3 && bits == 32;
            if (!(pcm || ieee) || channels <= 0 || rate <= 0)
            {
                return null;
            }
            int width = bits / 8;
            int count = size / width;
            int frames = count / channels;
            if (frames <= 0)
            {
                return null;
            }
            float[] samples = new float[frames * channels];
            for (int i = 0; i < samples.Length; i++)
            {
                int at = start + i * width;
                if (ieee)
                {
                    samples[i] = BitConverter.ToSingle(bytes, at);
                }
                else if (bits == 8)
                {
                    samples[i] = (bytes[at] - 128) / 128f;
                }
                else if (bits == 16)
                {
                    samples[i] = BitConverter.ToInt16(bytes, at) / 32768f;
                }
                else if (bits == 24)
                {
                    int v = bytes[at] | (bytes[at + 1] << 8) | ((sbyte)bytes[at + 2] << 16);
                    samples[i] = v / 8388608f;
                }
                else
                {
                    samples[i] = BitConverter.ToInt32(bytes, at) / 2147483648f;
                }
            }
            AudioClip clip = AudioClip.Create("", frames, channels, rate, false);
            clip.SetData(samples, 0);
            return clip;
        }
    }
}
