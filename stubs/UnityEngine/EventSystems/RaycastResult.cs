// Stand-in for Unity's UnityEngine.EventSystems.RaycastResult: one hit of a raycaster.
namespace UnityEngine.EventSystems
{
    public struct RaycastResult
    {
        public GameObject gameObject;
        public BaseRaycaster module;
        public float distance;
        public int depth;
        public Vector2 screenPosition;

        public bool isValid => module != null && gameObject != null;
    }
}
