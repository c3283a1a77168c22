// Stand-in for AssimpNet (namespace Assimp): the parts of a scene that the OBJ reader here never fills
// (bones, animations, mesh attachments, embedded textures) and the node tree's root.
using System.Collections.Generic;

namespace Assimp
{
    public class Face
    {
        public List<int> Indices { get; } = new List<int>();

        public int IndexCount => Indices.Count;
    }

    /// <summary>
    /// Empty here, unlike AssimpNet's Bone, which carries a name, an offset matrix and vertex
    /// weights.
    /// </summary>
    public class Bone
    {
    }

    public class MeshAnimationAttachment
    {
    }

    public class Animation
    {
    }

    /// <summary>
    /// Only a name here, while AssimpNet's Node also has children, a parent, a transform and mesh
    /// indices.
    /// </summary>
    public class Node
    {
        public string Name { get; internal set; }
    }

    public class EmbeddedTexture
    {
        public int Width { get; internal set; }
        public int Height { get; internal set; }
        public Texel[] NonCompressedData { get; internal set; }
        public byte[] CompressedData { get; internal set; }
        public string CompressedFormatHint { get; internal set; }

        public bool IsCompressed => HasCompressedData;
        public bool HasNonCompressedData => NonCompressedData != null && NonCompressedData.Length > 0;
        public int NonCompressedDataSize => NonCompressedData?.Length ?? 0;
        public bool HasCompressedData => CompressedData != null && CompressedData.Length > 0;
        public int CompressedDataSize => CompressedData?.Length ?? 0;
    }

    public struct TextureSlot
    {
        public string FilePath;
        public TextureType TextureType;
        public int TextureIndex;
    }

    public class MaterialProperty
    {
        public string Name { get; internal set; }
        public PropertyType PropertyType { get; internal set; }
        public TextureType TextureType { get; internal set; }
    }
}
