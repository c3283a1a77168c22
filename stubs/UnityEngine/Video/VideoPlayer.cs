// Stand-in for UnityEngine.Video.VideoPlayer (UnityEngine.VideoModule): the play state of a video from a url,
// and where it would render. Nothing is decoded: preparing takes one frame, and while it plays, time moves on
// with the frame loop's Time.deltaTime. The length of a video is not read, so it
// is 0. (Unity's VideoPlayer is a Behaviour; here it is a MonoBehaviour so the frame loop moves it.)
namespace UnityEngine.Video
{
    public sealed class VideoPlayer : MonoBehaviour
    {
        private bool preparing;
        private double m_Time;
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

        public bool isPrepared { get; private set; }

        public bool isPlaying { get; private set; }

        public double length
        {
            get { return 0; }
        }

        public double time
        {
            get { return m_Time; }
            set { m_Time = value < 0 ? 0 : value; }
        }

        public void Prepare()
        {
            if (isPrepared || preparing)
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
            if (isPrepared || preparing)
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
            isPrepared = false;
            preparing = false;
            m_Time = 0;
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
                isPrepared = true;
                return;
            }
            if (isPlaying && isPrepared)
            {
                m_Time += Time.deltaTime;
            }
        }

        private void OnDisable()
        {
            Stop();
        }
    }
}
