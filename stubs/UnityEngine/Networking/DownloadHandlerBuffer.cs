// Stand-in for UnityEngine.Networking.DownloadHandlerBuffer (UnityEngine.UnityWebRequestModule): keeps the
// body in memory, as bytes (data) and as UTF-8 text (text).
using System.IO;

namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        private readonly MemoryStream buffer = new MemoryStream();

        protected internal override bool ReceiveData(byte[] data, int dataLength)
        {
            buffer.Write(data, 0, dataLength);
            return true;
        }

        protected internal override byte[] GetData()
        {
            return buffer.ToArray();
        }

        public static string GetContent(UnityWebRequest www)
        {
            return GetCheckedDownloader<DownloadHandlerBuffer>(www).text;
        }
    }
}
