// Stand-in for UnityEngine.Rendering.CommandBuffer (UnityEngine.CoreModule): a list of rendering commands a
// camera runs at one of its CameraEvents. The commands are kept, in order, until Clear; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Rendering
{
    public class CommandBuffer
    {
        // One recorded command: what it is and what it was given.
        internal struct Command
        {
            public string kind;
            public Mesh mesh;
            public Material material;
            public int submeshIndex;
            public Matrix4x4[] matrices;
            public Color color;
        }

        internal readonly List<Command> commands = new List<Command>();

        public string name { get; set; } = "";

        public void Clear()
        {
            commands.Clear();
        }

        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor)
        {
            commands.Add(new Command { kind = "ClearRenderTarget", color = backgroundColor });
        }

        public void DrawMesh(Mesh mesh, Matrix4x4 matrix, Material material, int submeshIndex, int shaderPass)
        {
            if (mesh == null)
            {
                throw new ArgumentNullException(nameof(mesh));
            }
            commands.Add(new Command { kind = "DrawMesh", mesh = mesh, material = material, submeshIndex = submeshIndex, matrices = new[] { matrix } });
        }

        public void DrawMeshInstanced(Mesh mesh, int submeshIndex, Material material, int shaderPass, Matrix4x4[] matrices, int count)
        {
            if (mesh == null)
            {
                throw new ArgumentNullException(nameof(mesh));
            }
            Matrix4x4[] used = new Matrix4x4[Math.Min(count, matrices.Length)];
            Array.Copy(matrices, used, used.Length);
            commands.Add(new Command { kind = "DrawMeshInstanced", mesh = mesh, material = material, submeshIndex = submeshIndex, matrices = used });
        }
    }
}
