using System.IO;
using System.Text;
using System.Threading;
using Talbevik.Graphic3D;
using Xunit;

public class AssimpMeshDataTests
{
    [Fact]
    public void CreateFromFanTriangulatesEachFaceOfAnImportedMesh()
    {
        var obj = "v 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nv 0 2 0\nvn 0 0 1\nf 1//1 2//1 3//1 4//1 5//1\n";
        var scene = new Assimp.AssimpContext().ImportFileFromStream(new MemoryStream(Encoding.ASCII.GetBytes(obj)));
        MeshDataProvider provider = null;
        var op = new BinarySTLImportTool.ProcessingOperationMeshDataProvider { onFinished = p => provider = p };

        MeshDataProviderAssimpMesh.CreateFrom(scene.Meshes[0], op);
        for (int i = 0; i < 100 && !op.isDone; i++) Thread.Sleep(20);

        Assert.False(op.hasError, op.message);
        // 五边形以第一个点为轴心切成三个三角形
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3, 0, 3, 4 }, provider.data.Triangless[0]);
        Assert.Equal(5, provider.data.Vertices.Length);
    }
}
