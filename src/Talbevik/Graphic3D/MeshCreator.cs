using System;
using UnityEngine;

namespace Talbevik.Graphic3D
{
    public class MeshCreator
    {
        /// <summary>
        /// The mesh relay.
        /// </summary>
        private Mesh mesh;
        /// <summary>
        /// Initializes a new instance of the <see cref="MeshCreator"/> class.
        /// </summary>
        /// <param name="mesh">Mesh relay.</param>
        public MeshCreator(Mesh mesh)
        {
            this.mesh = mesh;
        }
        /// <summary>
        /// Updates the mesh relay params.
        /// </summary>
        /// <param name="provider">Data.</param>
        public void UpdateMesh(MeshDataProvider provider)
        {
            UpdateMesh(this.mesh, provider, 1F);
        }
        /// <summary>
        /// Gets the mesh this instace handled.
        /// </summary>
        /// <returns>The instace handled mesh</returns>
        public Mesh GetMesh()
        {
            return this.mesh;
        }
        /// <summary>
        /// Updates the mesh relay params.
        /// </summary>
        /// <param name="mesh">Mesh relay.</param>
        /// <param name="data">Data.</param>
        public static void UpdateMesh(Mesh mesh, IntermediateData.MeshData data, float scale = 1F)
        {
            // Vertices are set first, because SetTriangles checks its indices against the current
            // vertex count.
            mesh.SetVertices(GetVectors(data.Vertices, (v) => (Vector3)v * scale));
            // Each index array becomes one submesh, numbered by its position in Triangless.
            for (int i = data.Triangless.Length, j = 0; j < i; j++)
            {
                mesh.SetTriangles(data.Triangless[j], j);
            }
            if (data.hasUV)
            {
                for (int i = data.UVss.Length, j = 0; j < i; j++)
                {
                    var arr = data.UVss[j];
                    // UV channel j is taken from data.UVss[j].
                    mesh.SetUVs(j, GetVectors(arr, (v) => (Vector2)v));
                }
            }
            if (data.hasNormal)
            {
                mesh.SetNormals(GetVectors(data.Normals, (v) => (Vector3)v));
            }
            if (data.RecalculateNormal)
            {
                // Runs after any supplied normals, so it overrides them when both flags are set.
                mesh.RecalculateNormals();
            }
            if (data.Optimize)
            {
                // Runs last, after all vertex data is in place.
                mesh.Optimize();
            }
        }

        public static void UpdateMesh(Mesh mesh, MeshDataProvider provider, float scale = 1f)
        {
            // Throws when the provider rejects its data. The base check always accepts.
            if (!provider.checkMeshDataCanbeuse()) throw new MeshDataNotLegalException();

            Talbevik.Graphic3D.IntermediateData.MeshData data = provider.data;
            MeshCreator.UpdateMesh(mesh, data, scale);
        }

        private static TOUT[] GetVectors<TOUT, TIN>(TIN[] tin, Func<TIN, TOUT> func)
        {
            // Maps each element into a new array of the same length. A null input throws.
            var length = tin.Length;
            TOUT[] out0 = new TOUT[length];
            for (int i = 0; i < length; i++)
            {
                out0[i] = func(tin[i]);
            }
            return out0;
        }
    }
}
