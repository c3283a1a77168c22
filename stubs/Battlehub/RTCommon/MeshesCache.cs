// Stand-in for the runtime-editor asset (Battlehub.RTCommon): batches of meshes that the editor draws with one
// material (handles, outlines). The batch keeps the mesh, material and the transforms it is drawn at; nothing is
// drawn here.
using System.Collections.Generic;
using UnityEngine;

namespace Battlehub.RTCommon
{
    public abstract class RenderMeshesBatch
    {
        public Mesh Mesh { get; }

        public Material Material { get; }

        /// <summary>Where each copy of the mesh is drawn, as of the last Refresh.</summary>
        public Matrix4x4[] Matrices { get; protected set; } = new Matrix4x4[0];

        protected RenderMeshesBatch(Mesh mesh, Material material)
        {
            Mesh = mesh;
            Material = material;
        }

        public abstract void Refresh();
    }

    public static class MeshesCache
    {
        /// <summary>A batch drawn at the present place of each of its transforms.</summary>
        public class RenderTransformedMeshesBatch : RenderMeshesBatch
        {
            public List<Transform> Transforms { get; } = new List<Transform>();

            public RenderTransformedMeshesBatch(Mesh mesh, Material material) : base(mesh, material)
            {
            }

            public override void Refresh()
            {
                Transforms.RemoveAll(t => t == null);
                Matrices = Transforms.ConvertAll(t => t.localToWorldMatrix).ToArray();
            }
        }
    }
}
