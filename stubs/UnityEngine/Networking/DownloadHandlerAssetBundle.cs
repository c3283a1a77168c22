// Stand-in for UnityEngine.Networking.DownloadHandlerAssetBundle (UnityEngine.UnityWebRequestModule): opens the
// downloaded bundle when the request completes, through AssetBundle (LoadFromFile for a local file,
// LoadFromMemory for downloaded bytes), which finds only the bundles it was given.
using System.IO;

namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        private readonly MemoryStream buffer = new MemoryStream();

        public DownloadHandlerAssetBundle(string url, uint crc)
        {
        }

        public AssetBundle assetBundle { get; private set; }

        protected internal override bool ReceiveData(byte[] data, int dataLength)
        {
            buffer.Write(data, 0, dataLength);
            return true;
        }

        protected internal override void CompleteContent()
        {
            string file = owner == null ? null : WebTransfer.LocalFile(owner.url);
            assetBundle = file != null ? AssetBundle.LoadFromFile(file) : AssetBundle.LoadFromMemory(buffer.ToArray());
        }

        public static AssetBundle GetContent(UnityWebRequest www)
        {
            return GetCheckedDownloader<DownloadHandlerAssetBundle>(www).assetBundle;
        }
    }
}
