/*
 * Builds a binary STL in memory and checks the parser: the header, the triangle count, and that
 * GetMesh merges the corners the two triangles share into 4 vertices. A copy cut short by 10 bytes
 * must throw EndOfStreamException.
 */
using System;
using System.IO;
using System.Text;
using Talbevik.Graphic3D;
using Xunit;

public class STLTests
{
    /// <summary>
    /// Each triangle is 12 floats (a normal, then three corners) plus a 2-byte attribute, so the
    /// file is 80 + 4 + 2 * 50 = 184 bytes.
    /// </summary>
    private static byte[] Square()
    {
        var ms = new MemoryStream();
        var w = new BinaryWriter(ms);
        var header = new byte[80];
        Encoding.ASCII.GetBytes("square").CopyTo(header, 0);
        w.Write(header);
        w.Write(2u);
        // Both normals are (0,0,1); the corners are (0,0,0),(1,0,0),(1,1,0) and then
        // (0,0,0),(1,1,0),(0,1,0).
        float[][] tris =
        {
            new float[] { 0, 0, 1, 0, 0, 0, 1, 0, 0, 1, 1, 0 },
            new float[] { 0, 0, 1, 0, 0, 0, 1, 1, 0, 0, 1, 0 },
        };
        foreach (var t in tris)
        {
            foreach (var f in t) w.Write(f);
            w.Write((ushort)0);
        }
        return ms.ToArray();
    }

    [Fact]
    public void ABinarySquareBecomesAMeshWithSharedCorners()
    {
        var stl = STL.CreateFromBinary(new MemoryStream(Square()));
        Assert.Equal(2u, stl.TriangleCount);
        Assert.StartsWith("square", stl.header.ToString());

        var mesh = stl.GetMesh();
        Assert.Equal(4, mesh.vertices.Length);
        // The second triangle reuses corners 0 and 2, so only (0,1,0) is new, as index 3.
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, mesh.triangles);
    }

    [Fact]
    public void ATruncatedFileIsRejected()
    {
        byte[] data = Square();
        // Cutting 10 bytes leaves the last triangle with 40 of its 50 bytes.
        Array.Resize(ref data, data.Length - 10);
        Assert.Throws<EndOfStreamException>(() => STL.CreateFromBinary(new MemoryStream(data)));
    }
}
