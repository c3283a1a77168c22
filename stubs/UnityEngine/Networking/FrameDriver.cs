// Part of the UnityEngine.Networking stand-in: the hidden object through which the frame loop advances the
// web requests in flight each frame (Unity's engine does this in its player loop). It is kept across scene
// loads and made again if something destroyed it.
namespace UnityEngine.Networking
{
    internal sealed class FrameDriver : MonoBehaviour
    {
        private static FrameDriver s_Driver;

        internal static void Ensure()
        {
            if (s_Driver)
            {
                return;
            }
            GameObject go = new GameObject("[UnityWebRequest frame driver]");
            go.hideFlags = HideFlags.HideAndDontSave;
            DontDestroyOnLoad(go);
            s_Driver = go.AddComponent<FrameDriver>();
        }

        private void Update()
        {
            UnityWebRequest.AdvanceAll();
        }
    }
}
