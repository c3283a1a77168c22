// Stand-in for UnityEngine.Networking.DownloadHandlerTexture (UnityEngine.UnityWebRequestModule): keeps the body
// and decodes it (PNG/JPG, through ImageConversion) into a Texture2D once the request is done.
namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerTexture : DownloadHandler
    {
        private Texture2D m_Texture;
        private bool decoded;

        public DownloadHandlerTexture() : base(true)
        {
        }

        public Texture2D texture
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
                    Texture2D tex = new Texture2D(2, 2);
                    if (tex.LoadImage(body.ToArray()))
                    {
                        m_Texture = tex;
                    }
                    else
                    {
                        Object.Destroy(tex);
                    }
                }
                return m_Texture;
            }
        }

        public static Texture2D GetContent(UnityWebRequest www)
        {
            return GetCheckedDownloader<DownloadHandlerTexture>(www).texture;
        }
    }
}
