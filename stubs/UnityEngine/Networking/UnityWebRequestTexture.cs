// Stand-in for UnityEngine.Networking.UnityWebRequestTexture (UnityEngine.UnityWebRequestTextureModule).
namespace UnityEngine.Networking
{
    public static class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri)
        {
            return new UnityWebRequest(uri, UnityWebRequest.kHttpVerbGET) { downloadHandler = new DownloadHandlerTexture() };
        }
    }
}
