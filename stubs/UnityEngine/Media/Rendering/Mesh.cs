// Stand-in for Unity's engine (UnityEngine.Mesh): the mesh data the code sets and reads, with bounds
// and normals computed for real. Nothing is uploaded or drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class Mesh : Object
    {
        Vector3[] m_Vertices = new Vector3[0];
        Vector3[] m_Normals = new Vector3[0];
        Vector4[] m_Tangents = new Vector4[0];
        Color[] m_Colors = new Color[0];
        BoneWeight[] m_BoneWeights = new BoneWeight[0];
        Matrix4x4[] m_Bindposes = new Matrix4x4[0];
        readonly Vector2[][] m_UVs = Enumerable.Range(0, 8).Select(_ => new Vector2[0]).ToArray();
        List<int[]> m_SubMeshes = new List<int[]> { new int[0] };

        public Mesh() { }

        public Bounds bounds { get; set; }

        /// <summary>
        /// Only stored here: vertex counts are not checked against it, while in Unity the 16-bit
        /// format can't take more than 65535 vertices.
        /// </summary>
        public Rendering.IndexFormat indexFormat { get; set; }

        public int vertexCount => m_Vertices.Length;

        /// <summary>
        /// The positions. A new count resizes the other per-vertex data; an array too small for the
        /// triangles is refused with an error, as in Unity.
        /// </summary>
        public Vector3[] vertices
        {
            get => (Vector3[])m_Vertices.Clone();
            set
            {
                var v = (Vector3[])(value ?? new Vector3[0]).Clone();
                if (m_SubMeshes.Any(t => t.Any(i => i >= v.Length)))
                {
                    Debug.LogError("Mesh.vertices is too small. The supplied vertex array has less vertices than are referenced by the triangles array.");
                    return;
                }
                if (v.Length != m_Vertices.Length)
                {
                    Fit(ref m_Normals, v.Length);
                    Fit(ref m_Tangents, v.Length);
                    Fit(ref m_Colors, v.Length);
                    Fit(ref m_BoneWeights, v.Length);
                    for (int i = 0; i < m_UVs.Length; i++) Fit(ref m_UVs[i], v.Length);
                }
                m_Vertices = v;
            }
        }

        static void Fit<T>(ref T[] data, int count)
        {
            if (data.Length > 0) Array.Resize(ref data, count);
        }

        /// <summary>Per-vertex data must come one per vertex (or not at all); else Unity logs an error and keeps the old.</summary>
        bool Fits(int length, string name)
        {
            if (length == 0 || length == m_Vertices.Length) return true;
            Debug.LogError("Mesh." + name + " is out of bounds. The supplied array needs to be the same size as the Mesh.vertices array.");
            return false;
        }

        T[] Checked<T>(T[] value, T[] old, string name)
        {
            value = value ?? new T[0];
            return Fits(value.Length, name) ? (T[])value.Clone() : old;
        }

        public Vector3[] normals
        {
            get => (Vector3[])m_Normals.Clone();
            set => m_Normals = Checked(value, m_Normals, "normals");
        }

        public Vector4[] tangents
        {
            get => (Vector4[])m_Tangents.Clone();
            set => m_Tangents = Checked(value, m_Tangents, "tangents");
        }

        public Color[] colors
        {
            get => (Color[])m_Colors.Clone();
            set => m_Colors = Checked(value, m_Colors, "colors");
        }

        public Color32[] colors32
        {
            get => m_Colors.Select(c => (Color32)c).ToArray();
            set => colors = (value ?? new Color32[0]).Select(c => (Color)c).ToArray();
        }

        public BoneWeight[] boneWeights
        {
            get => (BoneWeight[])m_BoneWeights.Clone();
            set => m_BoneWeights = Checked(value, m_BoneWeights, "boneWeights");
        }

        public Matrix4x4[] bindposes
        {
            get => (Matrix4x4[])m_Bindposes.Clone();
            set => m_Bindposes = (Matrix4x4[])(value ?? new Matrix4x4[0]).Clone();
        }

        public Vector2[] uv { get => GetUV(0); set => SetUV(0, value); }
        public Vector2[] uv2 { get => GetUV(1); set => SetUV(1, value); }
        public Vector2[] uv3 { get => GetUV(2); set => SetUV(2, value); }
        public Vector2[] uv4 { get => GetUV(3); set => SetUV(3, value); }
        public Vector2[] uv5 { get => GetUV(4); set => SetUV(4, value); }
        public Vector2[] uv6 { get => GetUV(5); set => SetUV(5, value); }
        public Vector2[] uv7 { get => GetUV(6); set => SetUV(6, value); }
        public Vector2[] uv8 { get => GetUV(7); set => SetUV(7, value); }

        Vector2[] GetUV(int channel) => (Vector2[])m_UVs[channel].Clone();

        void SetUV(int channel, IEnumerable<Vector2> value)
        {
            if (channel < 0 || channel >= m_UVs.Length)
                throw new ArgumentOutOfRangeException(nameof(channel), "UV channel must be 0-7.");
            m_UVs[channel] = Checked((value ?? new Vector2[0]).ToArray(), m_UVs[channel], channel == 0 ? "uv" : "uv" + (channel + 1));
        }

        /// <summary>All submeshes' indices, one after another; setting it leaves one submesh.</summary>
        public int[] triangles
        {
            get => m_SubMeshes.SelectMany(t => t).ToArray();
            set
            {
                if (!IndicesFit(value))
                    return;
                m_SubMeshes = new List<int[]> { (int[])(value ?? new int[0]).Clone() };
                RecalculateBounds();
            }
        }

        public int subMeshCount
        {
            get => m_SubMeshes.Count;
            set
            {
                if (value < 0)
                    throw new ArgumentException("subMeshCount can't be negative.");
                while (m_SubMeshes.Count > value) m_SubMeshes.RemoveAt(m_SubMeshes.Count - 1);
                while (m_SubMeshes.Count < value) m_SubMeshes.Add(new int[0]);
            }
        }

        public void SetVertices(List<Vector3> inVertices) => vertices = inVertices?.ToArray();
        public void SetVertices(Vector3[] inVertices) => vertices = inVertices;
        public void SetNormals(List<Vector3> inNormals) => normals = inNormals?.ToArray();
        public void SetNormals(Vector3[] inNormals) => normals = inNormals;
        public void SetUVs(int channel, List<Vector2> uvs) => SetUV(channel, uvs);
        public void SetUVs(int channel, Vector2[] uvs) => SetUV(channel, uvs);

        public void SetTriangles(int[] triangles, int submesh, bool calculateBounds = true)
        {
            if (submesh < 0 || submesh >= m_SubMeshes.Count)
            {
                Debug.LogError("Failed setting triangles. Submesh index is out of bounds.");
                return;
            }
            if (!IndicesFit(triangles))
                return;
            m_SubMeshes[submesh] = (int[])(triangles ?? new int[0]).Clone();
            if (calculateBounds)
                RecalculateBounds();
        }

        public void SetTriangles(List<int> triangles, int submesh, bool calculateBounds = true)
            => SetTriangles(triangles?.ToArray(), submesh, calculateBounds);

        bool IndicesFit(int[] indices)
        {
            if (indices == null)
                return true;
            if (indices.Length % 3 != 0)
            {
                Debug.LogError("Failed setting triangles. The number of supplied triangle indices must be a multiple of 3.");
                return false;
            }
            if (indices.Any(i => i < 0 || i >= m_Vertices.Length))
            {
                Debug.LogError("Failed setting triangles. Some indices are referencing out of bounds vertices.");
                return false;
            }
            return true;
        }

        /// <summary>
        /// keepVertexLayout is ignored, because this stub keeps no attribute formats. In Unity,
        /// true keeps the vertex layout for the next data set on the mesh.
        /// </summary>
        public void Clear(bool keepVertexLayout = true)
        {
            m_Vertices = new Vector3[0];
            m_Normals = new Vector3[0];
            m_Tangents = new Vector4[0];
            m_Colors = new Color[0];
            m_BoneWeights = new BoneWeight[0];
            for (int i = 0; i < m_UVs.Length; i++) m_UVs[i] = new Vector2[0];
            m_SubMeshes = new List<int[]> { new int[0] };
            bounds = new Bounds();
        }

        public void RecalculateBounds()
        {
            var b = new BoundsBuilder();
            foreach (var v in m_Vertices) b.Add(v);
            bounds = b.Bounds;
        }

        /// <summary>Each vertex gets the sum of the area-weighted normals of the triangles using it.</summary>
        public void RecalculateNormals()
        {
            var sums = new Vector3[m_Vertices.Length];
            foreach (var tris in m_SubMeshes)
                for (int i = 0; i + 2 < tris.Length; i += 3)
                {
                    Vector3 a = m_Vertices[tris[i]], b = m_Vertices[tris[i + 1]], c = m_Vertices[tris[i + 2]];
                    var n = Vector3.Cross(b - a, c - a);
                    sums[tris[i]] += n;
                    sums[tris[i + 1]] += n;
                    sums[tris[i + 2]] += n;
                }
            m_Normals = sums.Select(n => n.normalized).ToArray();
        }

        internal void CopyInto(Mesh target)
        {
            target.m_Vertices = m_Vertices;
            target.m_Normals = m_Normals;
            target.m_Tangents = m_Tangents;
            target.m_Colors = m_Colors;
            target.m_BoneWeights = m_BoneWeights;
            target.m_Bindposes = m_Bindposes;
            for (int i = 0; i < m_UVs.Length; i++) target.m_UVs[i] = m_UVs[i];
            target.m_SubMeshes = new List<int[]>(m_SubMeshes);
            target.bounds = bounds;
            target.indexFormat = indexFormat;
        }

        /// <summary>Reorders data for the GPU in Unity; the data here is already as a draw would read it.</summary>
        public void Optimize() { }
    }
}
