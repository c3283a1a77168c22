// Stand-in for UnityEngine.Networking.UnityWebRequestAsyncOperation (UnityEngine.UnityWebRequestModule): what
// SendWebRequest returns; it is done, and raises completed, once the frame loop has finished its request.
namespace UnityEngine.Networking
{
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request)
        {
            webRequest = request;
        }

        public UnityWebRequest webRequest { get; }

        internal override bool PollDone()
        {
            progress = webRequest.downloadProgress;
            return false;
        }
    }
}
