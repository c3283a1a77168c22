/*
 * Builds double-sided square panels on the ray's axis and checks that
 * VisionRaycastHelper.RayCastAll reports hit targets in the order of the target list rather than
 * by distance. Each target appears once, with the distance of the hit on its own mesh even when a
 * child part is nearer. A panel placed off the ray is not reported.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class PickingRayTests
{
    static GameObject Panel(string name, Transform parent, float z)
    {
        var go = new GameObject(name);
        if (parent) go.transform.SetParent(parent);
        go.transform.position = new Vector3(0, 0, z);
        var mesh = new Mesh
        {
            vertices = new[] { new Vector3(-1, -1, 0), new Vector3(1, -1, 0), new Vector3(1, 1, 0), new Vector3(-1, 1, 0) },
            triangles = new[] { 0, 1, 2, 0, 2, 3, 2, 1, 0, 3, 2, 0 },
        };
        go.AddComponent<MeshFilter>().sharedMesh = mesh;
        go.AddComponent<MeshRenderer>();
        go.AddComponent<SceneObjectBehaviourCastMeshRenderer>().Init();
        return go;
    }

    [Fact]
    public void APickingRayListsEachHitObjectOnceInTargetOrderWithItsFirstPartsDistance()
    {
        var far = Panel("far", null, 10);
        var near = Panel("near", null, 5);
        // a second part of "far", nearer than its first: only the first part's hit counts
        Panel("far front", far.transform, 3);
        var aside = Panel("aside", null, 4);
        // Moving to x 5 makes this panel span x 4 to 6, so the ray along x 0 misses it and it is
        // absent from the result.
        aside.transform.position = new Vector3(5, 0, 4);

        var hits = VisionRaycastHelper.RayCastAll(new Ray(Vector3.zero, Vector3.forward),
            new List<Transform> { far.transform, near.transform, aside.transform });

        // The near panel at z 5 is closer, yet far comes first because it is first in the target
        // list.
        Assert.Equal(new[] { "far", "near" }, hits.Select(h => h.item.name));
        // The distance is that of far's own mesh at z 10, not the child part at z 3.
        Assert.Equal(10f, hits[0].HitDistance, 3);
        Assert.Equal(5f, hits[1].HitDistance, 3);
        foreach (var go in new[] { far, near, aside }) Object.Destroy(go);
    }
}
