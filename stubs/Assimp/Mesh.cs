// Stand-in for AssimpNet's Mesh: per-corner vertices (as Assimp's OBJ importer makes them), faces as
// polygons over them, and eight colour/UV channels, empty when the file has none.
using System.Collections.Generic;
using System.Linq;

namespace Assimp
{
    public class Mesh
    {
        public string Name { get; set; } = "";
        public int MaterialIndex { get; set; }
        public List<Vector3D> Vertices { get; } = new List<Vector3D>();
        public List<Vector3D> Normals { get; } = new List<Vector3D>();
        public List<Vector3D> Tangents { get; } = new List<Vector3D>();
        public List<Vector3D> BiTangents { get; } = new List<Vector3D>();
        public List<Face> Faces { get; } = new List<Face>();
        public List<Bone> Bones { get; } = new List<Bone>();
        public List<MeshAnimationAttachment> MeshAnimationAttachments { get; } = new List<MeshAnimationAttachment>();
        public List<Color4D>[] VertexColorChannels { get; } = Enumerable.Range(0, 8).Select(_ => new List<Color4D>()).ToArray();
        public List<Vector3D>[] TextureCoordinateChannels { get; } = Enumerable.Range(0, 8).Select(_ => new List<Vector3D>()).ToArray();

        public int VertexCount => Vertices.Count;
        public int FaceCount => Faces.Count;
        public bool HasVertices => Vertices.Count > 0;
        public bool HasNormals => Normals.Count > 0;
        public bool HasTangentBasis => Tangents.Count > 0 && BiTangents.Count > 0;
    }
}
