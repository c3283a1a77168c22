// Stand-in for AssimpNet's Scene: what an import gives (meshes, materials, embedded textures).
using System.Collections.Generic;

namespace Assimp
{
    /// <summary>
    /// Unlike AssimpNet's Scene, no cameras or lights.
    /// </summary>
    public class Scene
    {
        public Node RootNode { get; } = new Node();
        public SceneFlags SceneFlags { get; internal set; }
        public List<Mesh> Meshes { get; } = new List<Mesh>();
        public List<Material> Materials { get; } = new List<Material>();
        public List<EmbeddedTexture> Textures { get; } = new List<EmbeddedTexture>();
        public List<Animation> Animations { get; } = new List<Animation>();

        public int MeshCount => Meshes.Count;
        public bool HasMeshes => Meshes.Count > 0;
        public int MaterialCount => Materials.Count;
        public bool HasMaterials => Materials.Count > 0;
        public int TextureCount => Textures.Count;
    }
}
