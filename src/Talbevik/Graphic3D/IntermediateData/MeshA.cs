/*
 * Mesh layout in which every per-element list is an AssetCollection, so each list reports Count
 * and Exist directly and an absent source shows as Exist false.
 */
using Assimp;

namespace Talbevik.Graphic3D.IntermediateData
{
    public class MeshA
    {
        public string Name;
        public int MaterialIndex;
        public AssetCollection<Face> Faces;
        public AssetCollection<Color>[] VertexColorChannels;
        public AssetCollection<Bone> Bones;
        public AssetCollection<Vector3>[] TextureCoordinateChannels;
        public AssetCollection<Vector3> Tangents;
        public AssetCollection<Vector3> Normals;
        public AssetCollection<Vector3> Vertices;
        public AssetCollection<int> MeshAnimationAttachments;
    }
}
