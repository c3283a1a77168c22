/*
 * Tests the STL and OBJ mesh loaders. The binary STL test writes an 80-byte header holding the
 * name, then a triangle count, then two records of twelve floats and a two-byte attribute each. It
 * runs the returned import action on the test thread. A missing file must end the operation with
 * an error and without calling onFinished. The OBJ tests load through AssimpUtil.LoadMeshFrom,
 * which returns a root object whose first child carries the mesh and the given material. They also
 * check that a mesh past 65535 vertices switches to 32-bit indices.
 */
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
            // The name is padded with spaces to 80 bytes, and the assertion below expects it back
            // as my_part, with the padding dropped and the inner space replaced.
            w.Write(Encoding.ASCII.GetBytes("my part".PadRight(80)));
            w.Write(2u);
            foreach (var tri in new[] { new[] { 0f, 0, 0, 0, 1, 0, 1, 0, 0 }, new[] { 1f, 0, 0, 0, 1, 0, 1, 1, 0 } })
            {
                // Each record starts with a zero normal and then the nine corner coordinates, so
                // the normals asserted below cannot come from the file.
                foreach (var f in new float[3].Concat(tri)) w.Write(f);
                w.Write((ushort)0);
            }
        }
        try
        {
            var op = new ProcessingOperationMesh { Mesh = new Mesh() };
            Mesh finished = null;
            op.onFinished = m => finished = m;

            // ImportMeshFromSTL returns a delegate, and invoking it here does the work on the
            // calling thread.
            BinarySTLImportTool.ImportMeshFromSTL(op, file)();

            Assert.True(op.isDone);
            Assert.Same(op.Mesh, finished);
            Assert.Equal("my_part", finished.name);
            var v = finished.vertices;
            // The six corners collapse to four vertices because the two triangles share (0,1,0)
            // and (1,0,0).
            Assert.Equal(4, v.Length);
            var corners = finished.triangles.Select(i => v[i]).ToArray();
            Assert.Equal(new[] { new Vector3(0, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 0, 0), new Vector3(1, 0, 0), new Vector3(0, 1, 0), new Vector3(1, 1, 0) }, corners);
            // This matches the cross product of the first triangle's edges, (0,1,0) x (1,0,0) =
            // (0,0,-1).
            Assert.All(finished.normals, n => Assert.Equal(new Vector3(0, 0, -1), n));
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void AMissingStlFileEndsTheOperationWithAnErrorAndNoMesh()
    {
        var op = new ProcessingOperationMesh { Mesh = new Mesh() };
        bool finished = false;
        op.onFinished = m => finished = true;

        BinarySTLImportTool.ImportMeshFromSTL(op, Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".stl"))();

        Assert.True(op.isDone);
        Assert.True(op.hasError);
        Assert.False(finished);
    }

    [Fact]
    public void AnObjModelLoadsAsARootWithItsFirstMeshAndTheDefaultMaterial()
    {
        var file = Path.Combine(Path.GetTempPath(), "quad" + Path.GetRandomFileName() + ".obj");
        File.WriteAllText(file, "o quad\nv 0 0 0\nv 1 0 0\nv 1 1 0\nv 0 1 0\nvn 0 0 -1\nvn 0 0 -1\nvn 0 0 -1\nvn 0 0 -1\nf 1//1 2//2 3//3 4//4\n");
        var material = new UnityEngine.Material(Shader.Find("Standard"));
        try
        {
            var root = Obsolute.AssimpUtil.LoadMeshFrom(file, material);

            Assert.Equal("root_" + Path.GetFileNameWithoutExtension(file), root.name);
            var node = root.transform.GetChild(0);
            var mesh = node.GetComponent<MeshFilter>().sharedMesh;
            Assert.Equal("quad", mesh.name);
            Assert.Equal(4, mesh.vertexCount);
            // the quad is cut into two triangles: 0-1-2 and 2-3-0
            Assert.Equal(new[] { 0, 1, 2, 2, 3, 0 }, mesh.triangles);
            Assert.Equal(4, mesh.normals.Length);
            Assert.Same(material, node.GetComponent<MeshRenderer>().sharedMaterial);
            UnityEngine.Object.DestroyImmediate(root);
        }
        finally
        {
            File.Delete(file);
        }
    }

    [Fact]
    public void AnObjModelWithMoreThan65535VerticesLoadsIntoOneMeshWith32BitIndices()
    {
        // 65538 is past what 16-bit indices can address (0 to 65535). It is also divisible by 3
        // (21846 faces), so every vertex lands in exactly one triangle.
        const int vertices = 65538;
        var file = Path.Combine(Path.GetTempPath(), "big" + Path.GetRandomFileName() + ".obj");
        var text = new StringBuilder("o big\n");
        for (int i = 0; i < vertices; i++) text.Append("v ").Append(i).Append(" 0 0\n");
        // Faces use 1-based OBJ indices i, i+1, i+2, so the mesh's 0-based triangle list is simply
        // 0 to 65537 in order.
        for (int i = 1; i <= vertices; i += 3) text.Append("f ").Append(i).Append(' ').Append(i + 1).Append(' ').Append(i + 2).Append('\n');
        File.WriteAllText(file, text.ToString());
        var material = new UnityEngine.Material(Shader.Find("Standard"));
        GameObject root = null;
        try
        {
            root = Obsolute.AssimpUtil.LoadMeshFrom(file, material);

            var mesh = root.transform.GetChild(0).GetComponent<MeshFilter>().sharedMesh;
            Assert.Equal(vertices, mesh.vertexCount);
            Assert.Equal(Enumerable.Range(0, vertices), mesh.triangles);
            Assert.Equal(UnityEngine.Rendering.IndexFormat.UInt32, mesh.indexFormat);
        }
        finally
        {
            if (root != null) UnityEngine.Object.DestroyImmediate(root);
            File.Delete(file);
        }
    }
}
