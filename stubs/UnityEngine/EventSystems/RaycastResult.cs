// Stand-in for Unity's UnityEngine.EventSystems.RaycastResult: one hit of a raycaster.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
        public float distance;
        public int depth;
    }
}
