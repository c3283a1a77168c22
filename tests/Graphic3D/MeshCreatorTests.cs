/*
 * Checks that MeshCreator.UpdateMesh copies MeshData into a Unity mesh. Vertex positions are
 * multiplied by the scale it is given. UVs, triangles and the supplied normals are carried over
 * unless RecalculateNormal is set.
 */
using Talbevik.Graphic3D;
using Talbevik.Graphic3D.IntermediateData;
using Xunit;
using V2 = UnityEngine.Vector2;
using V3 = UnityEngine.Vector3;

public class MeshCreatorTests
{
    [Fact]
    public void MeshDataBecomesAScaledMeshWithItsUvsAndNormalsUnlessNormalsAreRecalculated()
    {
        var data = new MeshData
        {
            Vertices = new Vector3[] { new V3(0, 0, 0), new V3(1, 0, 0), new V3(1, 1, 0), new V3(0, 1, 0) },
            Triangless = new[] { new[] { 0, 1, 2, 0, 2, 3 } },
            hasUV = true,
            UVss = new[] { new Vector2[] { new V2(0, 0), new V2(1, 0), new V2(1, 1), new V2(0, 1) } },
            hasNormal = true,
            Normals = new Vector3[] { V3.back, V3.back, V3.back, V3.back },
        };
        var mesh = new UnityEngine.Mesh();

        MeshCreator.UpdateMesh(mesh, data, 2f);

        // Scale 2 doubles every position, for example (1, 1, 0) to (2, 2, 0).
        Assert.Equal(new[] { new V3(0, 0, 0), new V3(2, 0, 0), new V3(2, 2, 0), new V3(0, 2, 0) }, mesh.vertices);
        // The single triangle list of Triangless becomes the mesh's triangles.
        Assert.Equal(new[] { 0, 1, 2, 0, 2, 3 }, mesh.triangles);
        // Vertex 2's UV is carried over from the first UV set.
        Assert.Equal(new V2(1, 1), mesh.uv[2]);
        Assert.Equal(V3.back, mesh.normals[0]);

        // Recalculated normals replace the supplied ones: cross(b - a, c - a) of this quad is +z.
        data.RecalculateNormal = true;
        MeshCreator.UpdateMesh(mesh, data, 1f);
        Assert.Equal(V3.forward, mesh.normals[0]);
    }
}
