// Stand-in for UnityEngine.Networking.DownloadHandlerFile (UnityEngine.UnityWebRequestModule): writes the
// body straight to a file, which is created (with its folder) or overwritten when the body starts.
using System.IO;

namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerFile : DownloadHandler
    {
        private readonly string path;
        private FileStream stream;

        public DownloadHandlerFile(string path)
        {
            this.path = path;
        }

        private FileStream Stream()
        {
            if (stream == null)
            {
                string folder = Path.GetDirectoryName(Path.GetFullPath(path));
                Directory.CreateDirectory(folder);
                stream = new FileStream(path, FileMode.Create, FileAccess.Write, FileShare.Read);
            }
            return stream;
        }

        protected internal override void ReceiveContentLengthHeader(ulong contentLength)
        {
            Stream();
        }

        protected internal override bool ReceiveData(byte[] data, int dataLength)
        {
            Stream().Write(data, 0, dataLength);
            return true;
        }

        protected internal override void CompleteContent()
        {
            Stream();
            Close();
        }

        internal override void Close()
        {
            if (stream != null)
            {
                stream.Dispose();
                stream = null;
            }
        }
    }
}
