// Stand-in for UnityEngine.Rendering.PostProcessing.PostProcessVolume (Unity's Post Processing Stack v2): the
// component that applies a profile, everywhere (isGlobal) or inside its colliders. Nothing is drawn.
namespace UnityEngine.Rendering.PostProcessing
{
    public sealed class PostProcessVolume : MonoBehaviour
    {
        public bool isGlobal = false;

        public PostProcessProfile profile { get; set; }
    }
}
