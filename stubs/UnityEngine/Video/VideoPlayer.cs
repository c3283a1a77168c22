// Stand-in for UnityEngine.Video.VideoPlayer (UnityEngine.VideoModule): the play state of a video from a url,
// and where it would render. Nothing is decoded: preparing takes one frame and reads the length of a local
// file through MediaInfoLib (a remote url's stays 0), and while it plays, time moves on with the frame loop's
// Time.deltaTime up to the end, where it stops or, looping, starts again. (Unity's VideoPlayer is a
// Behaviour; here it is a MonoBehaviour so the frame loop moves it.)
using System;
using System.Globalization;
using MediaInfoLib;
using UnityEngine.Networking;

namespace UnityEngine.Video
{
    public sealed class VideoPlayer : MonoBehaviour
    {
        private bool preparing;
        private bool prepared;
        private double m_Time;
        private double m_Length;
        private string m_Url = "";

        public bool playOnAwake { get; set; } = true;

        public bool isLooping { get; set; }

        public VideoSource source { get; set; }

        // Setting a url makes it the source, as in Unity.
        public string url
        {
            get { return m_Url; }
            set
            {
                m_Url = value;
                source = VideoSource.Url;
            }
        }

        public VideoRenderMode renderMode { get; set; }

        public RenderTexture targetTexture { get; set; }

        public bool isPlaying { get; private set; }

        // 0 until the video is prepared, and for a file that cannot be read.
        public double length
        {
            get { return m_Length; }
        }

        public double time
        {
            get { return m_Time; }
            set { m_Time = value < 0 ? 0 : value; }
        }

        private void Prepare()
        {
            if (prepared || preparing)
            {
                return;
            }
            // Nothing to prepare without a url: no clip is ever given here.
            if (source != VideoSource.Url || string.IsNullOrEmpty(url))
            {
                return;
            }
            preparing = true;
        }

        public void Play()
        {
            Prepare();
            if (prepared || preparing)
            {
                isPlaying = true;
            }
        }

        public void Pause()
        {
            isPlaying = false;
        }

        public void Stop()
        {
            isPlaying = false;
            prepared = false;
            preparing = false;
            m_Time = 0;
            m_Length = 0;
        }

        private void Start()
        {
            if (playOnAwake)
            {
                Play();
            }
        }

        private void Update()
        {
            if (preparing)
            {
                preparing = false;
                prepared = true;
                m_Length = ReadLength(url);
                return;
            }
            if (isPlaying && prepared)
            {
                m_Time += Time.deltaTime;
                if (m_Length > 0 && m_Time >= m_Length)
                {
                    if (isLooping)
                    {
                        m_Time %= m_Length;
                    }
                    else
                    {
                        m_Time = m_Length;
                        isPlaying = false;
                    }
                }
            }
        }

        // The duration, in seconds, of the local file a url names; 0 for http(s) and unreadable files.
        private static double ReadLength(string url)
        {
            string file = WebTransfer.LocalFile(url);
            if (file == null || !System.IO.File.Exists(file))
            {
                return 0;
            }
            try
            {
                MediaInfo info = new MediaInfo();
                if (info.Open(file) == 0)
                {
                    return 0;
                }
                string milliseconds = info.Get(StreamKind.General, 0, "Duration");
                info.Close();
                return double.TryParse(milliseconds, NumberStyles.Float, CultureInfo.InvariantCulture, out double ms) ? ms / 1000 : 0;
            }
            catch (DllNotFoundException)
            {
                return 0;
            }
        }

        private void OnDisable()
        {
            Stop();
        }
    }
}
