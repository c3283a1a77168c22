// Stand-in for UnityEngine.Networking.DownloadHandlerBuffer (UnityEngine.UnityWebRequestModule): keeps the
// body in memory, as bytes (data) and as UTF-8 text (text).
namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public DownloadHandlerBuffer() : base(true)
        {
        }

        public static string GetContent(UnityWebRequest www)
        {
            return GetCheckedDownloader<DownloadHandlerBuffer>(www).text;
        }
    }
}
