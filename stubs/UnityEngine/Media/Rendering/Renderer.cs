// Stand-in for Unity's engine (UnityEngine.Renderer and its kinds, MeshFilter): materials, meshes and world
// bounds taken from the mesh and the transform. Nothing is drawn.
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[0];
        bool m_Instanced;

        public bool enabled { get; set; } = true;

        /// <summary>The material as given, shared with whoever else uses it; the next read of material copies it again.</summary>
        public Material sharedMaterial
        {
            get => m_Materials.Length > 0 ? m_Materials[0] : null;
            set
            {
                if (m_Materials.Length == 0) m_Materials = new Material[1];
                m_Materials[0] = value;
                m_Instanced = false;
            }
        }

        public Material[] sharedMaterials
        {
            get => (Material[])m_Materials.Clone();
            set
            {
                m_Materials = (Material[])(value ?? new Material[0]).Clone();
                m_Instanced = false;
            }
        }

        /// <summary>The renderer's own copies of its materials, made on first use as in Unity.</summary>
        public Material[] materials
        {
            get
            {
                if (!m_Instanced)
                {
                    m_Materials = m_Materials.Select(m => m == null ? null : new Material(m) { name = m.name + " (Instance)" }).ToArray();
                    m_Instanced = true;
                }
                return (Material[])m_Materials.Clone();
            }
            set
            {
                sharedMaterials = value;
                m_Instanced = true;
            }
        }

        /// <summary>Setting it makes the given material this renderer's own: reading it back doesn't copy it.</summary>
        public Material material
        {
            get => materials.FirstOrDefault();
            set
            {
                sharedMaterial = value;
                m_Instanced = true;
            }
        }

        /// <summary>The local bounds of what is drawn; none for a renderer without a mesh.</summary>
        protected virtual Bounds? LocalBounds => null;

        /// <summary>World-space box around the drawn mesh (at the position when there is none).</summary>
        public Bounds bounds
        {
            get
            {
                if (!LocalBounds.HasValue) return new Bounds(transform.position, Vector3.zero);
                return InWorldSpace ? LocalBounds.Value : TransformBounds(transform, LocalBounds.Value);
            }
        }

        /// <summary>True when what is drawn is given in world space already.</summary>
        protected virtual bool InWorldSpace => false;

        internal static Bounds TransformBounds(Transform t, Bounds local)
        {
            Vector3 c = local.center, e = local.extents;
            var m = t.localToWorldMatrix;
            var world = new BoundsBuilder();
            for (int i = 0; i < 8; i++)
                world.Add(m.MultiplyPoint3x4(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
            return world.Bounds;
        }
    }

    public class MeshRenderer : Renderer
    {
        protected override Bounds? LocalBounds
        {
            get
            {
                var mesh = GetComponent<MeshFilter>()?.sharedMesh;
                return mesh != null ? mesh.bounds : (Bounds?)null;
            }
        }
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }

        protected override Bounds? LocalBounds => sharedMesh != null ? sharedMesh.bounds : (Bounds?)null;

        /// <summary>
        /// Writes the mesh as posed now into <paramref name="mesh"/>. No bones move here, so the pose is
        /// the shared mesh as it is.
        /// </summary>
        public void BakeMesh(Mesh mesh)
        {
            if (mesh == null)
                throw new System.ArgumentNullException(nameof(mesh));
            mesh.Clear();
            sharedMesh?.CopyInto(mesh);
        }
    }

    /// <summary>A line through points given in world space.</summary>
    public class LineRenderer : Renderer
    {
        Vector3[] m_Positions = new Vector3[2] { Vector3.zero, new Vector3(0f, 0f, 1f) };

        public float startWidth { get; set; } = 1f;
        public Gradient colorGradient { get; set; } = new Gradient();

        public int positionCount
        {
            get => m_Positions.Length;
            set
            {
                var p = m_Positions;
                System.Array.Resize(ref p, Mathf.Max(0, value));
                m_Positions = p;
            }
        }

        public Vector3 GetPosition(int index) => m_Positions[index];

        /// <summary>Sets the first positions from the array, as many as positionCount allows.</summary>
        public void SetPositions(Vector3[] positions)
        {
            System.Array.Copy(positions, m_Positions, Mathf.Min(positions.Length, m_Positions.Length));
        }

        protected override bool InWorldSpace => true;

        protected override Bounds? LocalBounds
        {
            get
            {
                if (m_Positions.Length == 0) return null;
                var b = new BoundsBuilder();
                foreach (var p in m_Positions) b.Add(p);
                return b.Bounds;
            }
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_Mesh;
        bool m_Instanced;

        public Mesh sharedMesh
        {
            get => m_Mesh;
            set
            {
                m_Mesh = value;
                m_Instanced = false;
            }
        }

        /// <summary>The filter's own copy of its mesh, made on first use as in Unity.</summary>
        public Mesh mesh
        {
            get
            {
                if (!m_Instanced)
                {
                    var copy = new Mesh();
                    if (m_Mesh != null)
                    {
                        m_Mesh.CopyInto(copy);
                        copy.name = m_Mesh.name + " Instance";
                    }
                    m_Mesh = copy;
                    m_Instanced = true;
                }
                return m_Mesh;
            }
            set
            {
                m_Mesh = value;
                m_Instanced = true;
            }
        }
    }
}
