// Stand-in for TriLibCore's AssetLoader, a model importer no registry serves. It reads Wavefront OBJ only
// (through the Assimp stand-in's OBJ reader) and says so for any other format through onError. The load
// runs at once on the calling thread: onLoad, then onProgress(1), then onMaterialsLoad; or onError.
// The model becomes a root object named after the file, holding an AssetUnloader with what the load
// made and a child (MeshFilter + MeshRenderer) per mesh; X is mirrored and the winding reversed, as
// Unity's own OBJ import does.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

namespace TriLibCore
{
    public static class AssetLoader
    {
        public static AssetLoaderOptions CreateDefaultLoaderOptions(bool generateAssets = false)
        {
            return new AssetLoaderOptions();
        }

        public static AssetLoaderContext LoadModelFromStream(Stream stream, string filename = null, string fileExtension = null,
            Action<AssetLoaderContext> onLoad = null, Action<AssetLoaderContext> onMaterialsLoad = null,
            Action<AssetLoaderContext, float> onProgress = null, Action<IContextualizedError> onError = null,
            GameObject wrapperGameObject = null, AssetLoaderOptions assetLoaderOptions = null)
        {
            var context = new AssetLoaderContext { Filename = filename };
            var extension = (fileExtension ?? Path.GetExtension(filename ?? "")).TrimStart('.');
            Load(context, () =>
            {
                if (!string.Equals(extension, "obj", StringComparison.OrdinalIgnoreCase))
                    throw new NotSupportedException("Cannot load '" + extension + "' models: this loader reads Wavefront OBJ only");
                return new Assimp.AssimpContext().ImportFileFromStream(stream);
            }, wrapperGameObject, onLoad, onMaterialsLoad, onProgress, onError);
            return context;
        }

        internal static void Load(AssetLoaderContext context, Func<Assimp.Scene> read, GameObject wrapper,
            Action<AssetLoaderContext> onLoad, Action<AssetLoaderContext> onMaterialsLoad,
            Action<AssetLoaderContext, float> onProgress, Action<IContextualizedError> onError)
        {
            try
            {
                var scene = read();
                context.RootGameObject = Build(scene, Path.GetFileNameWithoutExtension(context.Filename ?? "model"), wrapper);
            }
            catch (Exception e)
            {
                onError?.Invoke(new ContextualizedError(context, e));
                return;
            }
            onLoad?.Invoke(context);
            onProgress?.Invoke(context, 1f);
            onMaterialsLoad?.Invoke(context);
        }

        private static GameObject Build(Assimp.Scene scene, string name, GameObject wrapper)
        {
            var root = new GameObject(name);
            if (wrapper != null) root.transform.SetParent(wrapper.transform, false);
            var unloader = root.AddComponent<AssetUnloader>();
            var materials = scene.Materials.Select(m =>
            {
                var material = new Material(Shader.Find("Standard")) { name = m.Name };
                if (m.HasColorDiffuse) material.color = new Color(m.ColorDiffuse.R, m.ColorDiffuse.G, m.ColorDiffuse.B, m.ColorDiffuse.A);
                unloader.Allocations.Add(material);
                return material;
            }).ToArray();
            for (int i = 0; i < scene.MeshCount; i++)
            {
                var source = scene.Meshes[i];
                var child = new GameObject(string.IsNullOrEmpty(source.Name) ? name + "_" + i : source.Name);
                child.transform.SetParent(root.transform, false);
                var mesh = ToMesh(source, child.name);
                unloader.Allocations.Add(mesh);
                child.AddComponent<MeshFilter>().sharedMesh = mesh;
                child.AddComponent<MeshRenderer>().sharedMaterial = materials[source.MaterialIndex];
            }
            return root;
        }

        private static Mesh ToMesh(Assimp.Mesh source, string name)
        {
            var mesh = new Mesh { name = name };
            mesh.vertices = source.Vertices.Select(v => new Vector3(-v.X, v.Y, v.Z)).ToArray();
            var uv = source.TextureCoordinateChannels[0];
            if (uv.Count == source.VertexCount)
                mesh.uv = uv.Select(t => new Vector2(t.X, t.Y)).ToArray();
            // Polygons become triangle fans, wound the other way round because X is mirrored
            var triangles = source.Faces.SelectMany(f => Enumerable.Range(1, f.IndexCount - 2)
                .SelectMany(k => new[] { f.Indices[0], f.Indices[k + 1], f.Indices[k] })).ToArray();
            mesh.SetTriangles(triangles, 0, true);
            if (source.Normals.Count == source.VertexCount)
                mesh.normals = source.Normals.Select(n => new Vector3(-n.X, n.Y, n.Z)).ToArray();
            else
                mesh.RecalculateNormals();
            return mesh;
        }
    }
}
