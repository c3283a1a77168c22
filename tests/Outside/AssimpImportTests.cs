using System.IO;
using Obsolute;
using UnityEngine;
using Xunit;

public class AssimpImportTests
{
    [Fact]
    public void LoadMeshFromImportsTheFirstObjMeshUnderARootNamedAfterTheFile()
    {
        var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".obj");
        File.WriteAllText(file, "o quad\nv 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nvn 0 0 1\nf 1//1 2//1 3//1 4//1\n");
        try
        {
            var root = AssimpUtil.LoadMeshFrom(file, null);

            Assert.Equal("root_" + Path.GetFileNameWithoutExtension(file), root.name);
            var mesh = root.transform.GetChild(0).GetComponent<MeshFilter>().sharedMesh;
            Assert.Equal("quad", mesh.name);
            Assert.Equal(4, mesh.vertexCount);
            // 四边形切成两个三角形: 0-1-2 与 2-3-0
            Assert.Equal(new[] { 0, 1, 2, 2, 3, 0 }, mesh.triangles);
        }
        finally
        {
            File.Delete(file);
        }
    }
}
