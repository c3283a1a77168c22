/*
 * Checks that VisionRaycastHelper.RayCastAll hits an ExposedTransform through the mesh of any
 * child and reports the hit distance. After one frame, the model is expected to have one collider,
 * built from its single child mesh.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class ModelPickingTests
{
    /// <summary>
    /// Builds a flat 2×2 square in the local XY plane from two triangles, with corners at ±1.
    /// </summary>
    static Mesh Quad()
    {
        var mesh = new Mesh();
        mesh.vertices = new[] { new Vector3(-1, -1, 0), new Vector3(1, -1, 0), new Vector3(1, 1, 0), new Vector3(-1, 1, 0) };
        mesh.triangles = new[] { 0, 2, 1, 0, 3, 2 };
        return mesh;
    }

    [Fact]
    public void AnImportedModelIsPickedByARayThroughAnyOfItsMeshesAndMissedBeside()
    {
        var model = new GameObject("chair");
        var part = new GameObject("seat");
        part.transform.SetParent(model.transform);
        part.transform.localPosition = new Vector3(0, 0, 5);
        part.AddComponent<MeshFilter>().sharedMesh = Quad();
        part.AddComponent<MeshRenderer>();
        var exposed = model.AddComponent<ExposedTransform>();
        // One frame lets ExposedTransform build its colliders from the child meshes.
        EngineLoop.RunFrame();

        Assert.Single(exposed.myColliders);
        var targets = new List<ExposedTransform> { exposed };
        // The ray starts at the origin inside the square's extent, and the square sits 5 ahead, so
        // the distance is 5. The second ray at x = 3 passes outside the ±1 square and finds
        // nothing.
        var hits = VisionRaycastHelper.RayCastAll(new Ray(new Vector3(0.5f, 0.5f, 0), Vector3.forward), targets);
        Assert.Same(exposed, Assert.Single(hits).item);
        Assert.Equal(5f, hits[0].HitDistance, 3);
        Assert.Empty(VisionRaycastHelper.RayCastAll(new Ray(new Vector3(3, 0, 0), Vector3.forward), targets));
        Object.Destroy(model);
    }
}
