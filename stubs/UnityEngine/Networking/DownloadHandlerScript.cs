// Stand-in for UnityEngine.Networking.DownloadHandlerScript (UnityEngine.UnityWebRequestModule): the base for
// handlers written in script, which override the Receive*/Complete*/Get* hooks of DownloadHandler.
namespace UnityEngine.Networking
{
    public class DownloadHandlerScript : DownloadHandler
    {
        public DownloadHandlerScript()
        {
        }
    }
}
