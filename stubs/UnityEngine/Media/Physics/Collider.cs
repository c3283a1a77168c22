// Stand-in for Unity's engine (UnityEngine.Collider, BoxCollider, MeshCollider): shapes in the object's
// space that a ray is tested against. No body is simulated.
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        /// <summary>The shape's box in its own space; none when it has no shape.</summary>
        internal virtual Bounds? LocalBounds => null;

        /// <summary>
        /// Where the ray, given in the collider's space (direction not normalised), first enters the
        /// shape: the ray parameter and the local normal there.
        /// </summary>
        internal virtual bool RaycastLocal(Vector3 origin, Vector3 direction, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            return LocalBounds.HasValue && RayBox(LocalBounds.Value, origin, direction, out t, out normal);
        }

        /// <summary>Casts the ray against this collider only, ignoring the others and whether it is enabled.</summary>
        public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
        {
            hitInfo = new RaycastHit();
            var toLocal = transform.localToWorldMatrix.inverse;
            var origin = toLocal.MultiplyPoint3x4(ray.origin);
            // The direction is scaled with the shape, so the ray parameter stays the world distance.
            var direction = toLocal.MultiplyVector(ray.direction);
            if (!RaycastLocal(origin, direction, out float distance, out Vector3 n) || distance > maxDistance)
                return false;
            // Normals go back with the inverse transpose.
            var normal = new Vector3(
                toLocal[0, 0] * n.x + toLocal[1, 0] * n.y + toLocal[2, 0] * n.z,
                toLocal[0, 1] * n.x + toLocal[1, 1] * n.y + toLocal[2, 1] * n.z,
                toLocal[0, 2] * n.x + toLocal[1, 2] * n.y + toLocal[2, 2] * n.z);
            hitInfo = new RaycastHit
            {
                point = ray.GetPoint(distance),
                normal = normal.normalized,
                distance = distance,
                collider = this
            };
            return true;
        }

        /// <summary>Slab test: the entry point of a ray starting outside, or the exit when it starts inside.</summary>
        internal static bool RayBox(Bounds box, Vector3 origin, Vector3 dir, out float t, out Vector3 normal)
        {
            t = 0f;
            normal = Vector3.zero;
            float tMin = float.NegativeInfinity, tMax = float.PositiveInfinity;
            Vector3 nMin = Vector3.zero, nMax = Vector3.zero;
            Vector3 min = box.min, max = box.max;
            for (int axis = 0; axis < 3; axis++)
            {
                float o = origin[axis], d = dir[axis];
                if (Mathf.Abs(d) < 1e-12f)
                {
                    if (o < min[axis] || o > max[axis]) return false;
                    continue;
                }
                float t1 = (min[axis] - o) / d, t2 = (max[axis] - o) / d;
                var n1 = Vector3.zero;
                n1[axis] = -1f;
                var n2 = -n1;
                if (t1 > t2)
                {
                    (t1, t2) = (t2, t1);
                    (n1, n2) = (n2, n1);
                }
                if (t1 > tMin) { tMin = t1; nMin = n1; }
                if (t2 < tMax) { tMax = t2; nMax = n2; }
                if (tMin > tMax) return false;
            }
            if (tMax < 0f) return false;
            if (tMin >= 0f) { t = tMin; normal = nMin; }
            else { t = tMax; normal = -nMax; }
            return true;
        }
    }

    public class BoxCollider : Collider
    {
        /// <summary>Added to an object with a mesh, it fits the mesh's box, as in Unity.</summary>
        public BoxCollider()
        {
            var mesh = m_GameObject != null ? m_GameObject.GetComponent<MeshFilter>()?.sharedMesh : null;
            if (mesh != null)
            {
                center = mesh.bounds.center;
                size = mesh.bounds.size;
            }
        }

        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override Bounds? LocalBounds => new Bounds(center, size);
    }

    /// <summary>Tests a ray against the mesh's triangles (both faces).</summary>
    public class MeshCollider : Collider
    {
        /// <summary>Added to an object with a mesh, it takes that mesh, as in Unity.</summary>
        public MeshCollider()
        {
            sharedMesh = m_GameObject != null ? m_GameObject.GetComponent<MeshFilter>()?.sharedMesh : null;
        }

        public Mesh sharedMesh { get; set; }

        internal override Bounds? LocalBounds => sharedMesh != null ? sharedMesh.bounds : (Bounds?)null;

        internal override bool RaycastLocal(Vector3 origin, Vector3 direction, out float t, out Vector3 normal)
        {
            t = float.PositiveInfinity;
            normal = Vector3.zero;
            if (sharedMesh == null || !RayBox(sharedMesh.bounds, origin, direction, out _, out _))
                return false;
            var v = sharedMesh.vertices;
            var tris = sharedMesh.triangles;
            for (int i = 0; i + 2 < tris.Length; i += 3)
            {
                Vector3 a = v[tris[i]], b = v[tris[i + 1]], c = v[tris[i + 2]];
                if (RayTriangle(origin, direction, a, b, c, out float hit) && hit < t)
                {
                    t = hit;
                    normal = Vector3.Cross(b - a, c - a).normalized;
                    if (Vector3.Dot(normal, direction) > 0f) normal = -normal;
                }
            }
            return !float.IsPositiveInfinity(t);
        }

        // Möller-Trumbore intersection.
        static bool RayTriangle(Vector3 o, Vector3 d, Vector3 a, Vector3 b, Vector3 c, out float t)
        {
            t = 0f;
            Vector3 e1 = b - a, e2 = c - a, p = Vector3.Cross(d, e2);
            float det = Vector3.Dot(e1, p);
            if (Mathf.Abs(det) < 1e-12f) return false;
            float inv = 1f / det;
            var s = o - a;
            float u = Vector3.Dot(s, p) * inv;
            if (u < 0f || u > 1f) return false;
            var q = Vector3.Cross(s, e1);
            float w = Vector3.Dot(d, q) * inv;
            if (w < 0f || u + w > 1f) return false;
            t = Vector3.Dot(e2, q) * inv;
            return t >= 0f;
        }
    }
}
