// Stand-in for UnityEngine.Networking.DownloadHandlerAssetBundle (UnityEngine.UnityWebRequestModule): opens the
// downloaded bundle when the request completes, through AssetBundle (LoadFromFile for a local file,
// LoadFromMemory for downloaded bytes), which finds only the bundles it was given.
namespace UnityEngine.Networking
{
    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        public DownloadHandlerAssetBundle(string url, uint crc) : base(true)
        {
        }

        public AssetBundle assetBundle { get; private set; }

        protected internal override void CompleteContent()
        {
            string file = owner == null ? null : WebTransfer.LocalFile(owner.url);
            assetBundle = file != null ? AssetBundle.LoadFromFile(file) : AssetBundle.LoadFromMemory(body.ToArray());
        }

        public static AssetBundle GetContent(UnityWebRequest www)
        {
            return GetCheckedDownloader<DownloadHandlerAssetBundle>(www).assetBundle;
        }
    }
}
