using System;
using System.IO;
using System.Linq;
using System.Text;
using Talbevik.Graphic3D;
using UnityEngine;
using Xunit;

public class MeshImportTests
{
    [Fact]
    public void ABinaryStlBecomesAMeshWithSharedCornersAndFlatNormals()
    {
        var file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".stl");
        using (var w = new BinaryWriter(File.Create(file)))
        {
            w.Write(Encoding.ASCII.GetBytes("my part".PadRight(80)));
            w.Write(2u);
            foreach (var tri in new[] { new[] { 0f, 0, 0, 0, 1, 0, 1, 0, 0 }, new[] { 1f, 0, 0, 0, 1, 0, 1, 1, 0 } })
            {
                foreach (var f in new float[3].Concat(tri)) w.Write(f);
                w.Write((ushort)0);
            }
        }
        try
        {
            var op = new ProcessingOperationMesh { Mesh = new Mesh() };
            Mesh finished = null;
            op.onFinished = m => finished = m;

            BinarySTLImportTool.ImportMeshFromSTL(op, file)();

            Assert.True(op.isDone);
            Assert.Same(op.Mesh, finished);
            Assert.Equal("my_part", finished.name);
            var v = finished.vertices;
            Assert.Equal(4, v.Length);
            var corners = finished.triangles.Select(i => v[i]).ToArray();
            Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0) }, corners);
            Assert.All(finished.normals, n => Assert.Equal(new Vector3(0, 0, -1), n));
        }
        finally
        {
            File.Delete(file);
        }
    }
}
