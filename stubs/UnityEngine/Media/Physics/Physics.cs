// Stand-in for Unity's engine (UnityEngine.Physics): rays cast against the enabled colliders of the
// active objects, honouring the layer mask.
using System.Linq;

namespace UnityEngine
{
    public static class Physics
    {
        /// <summary>Every layer but "Ignore Raycast" (2).</summary>
        public const int DefaultRaycastLayers = ~(1 << 2);

        /// <summary>Every hit along the ray, in no particular order (as in Unity).</summary>
        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return Object.FindObjectsOfType<Collider>()
                .Where(c => c.enabled && c.gameObject.activeInHierarchy && ((1 << c.gameObject.layer) & layerMask) != 0)
                .Select(c => c.Raycast(ray, out var hit, maxDistance) ? (RaycastHit?)hit : null)
                .Where(h => h.HasValue)
                .Select(h => h.Value)
                .ToArray();
        }

        /// <summary>The nearest hit along the ray.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var hits = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = hits.OrderBy(h => h.distance).FirstOrDefault();
            return hits.Length > 0;
        }
    }
}
