// Stand-in for Unity's engine (UnityEngine.Renderer and its kinds, MeshFilter): materials, meshes and world
// bounds taken from the mesh and the transform. Nothing is drawn.
namespace UnityEngine
{
    public class Renderer : Component
    {
        Material m_Material;
        bool m_Instanced;

        public bool enabled { get; set; } = true;

        /// <summary>The material as given, shared with whoever else uses it; the next read of material copies it again.</summary>
        public Material sharedMaterial
        {
            get => m_Material;
            set
            {
                m_Material = value;
                m_Instanced = false;
            }
        }

        /// <summary>
        /// The renderer's own copy of its material, made on first use as in Unity. Setting it makes the
        /// given material this renderer's own: reading it back doesn't copy it.
        /// </summary>
        public Material material
        {
            get
            {
                if (!m_Instanced && m_Material != null)
                    m_Material = new Material(m_Material) { name = m_Material.name + " (Instance)" };
                m_Instanced = true;
                return m_Material;
            }
            set
            {
                m_Material = value;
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

        static Bounds TransformBounds(Transform t, Bounds local)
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
