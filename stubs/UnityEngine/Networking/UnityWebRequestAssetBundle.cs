// Stand-in for UnityEngine.Networking.UnityWebRequestAssetBundle (UnityEngine.UnityWebRequestAssetBundleModule).
namespace UnityEngine.Networking
{
    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET) { downloadHandler = new DownloadHandlerAssetBundle(uri, 0) };
        }
    }
}
