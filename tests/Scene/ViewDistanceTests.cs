/*
 * Checks ObjectDeployHelper.GetPreferDistanceOfView on a root with two mesh renderers and no
 * meshes.
 */
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class ViewDistanceTests
{
    [Fact]
    public void TheViewDistanceIsOneAndAHalfTimesTheWidestSideOfAllRenderers()
    {
        var root = new GameObject("root");
        var a = new GameObject("a");
        a.transform.SetParent(root.transform);
        a.AddComponent<MeshRenderer>();
        var b = new GameObject("b");
        b.transform.SetParent(root.transform);
        b.transform.position = new Vector3(4, 0, 0);
        b.AddComponent<MeshRenderer>();
        // The renderers sit at x 0 and x 4, so the widest side of the combined bounds is 4, and
        // 1.5 × 4 = 6.
        Assert.Equal(6f, ObjectDeployHelper.GetPreferDistanceOfView(root), 3);
        Object.Destroy(root);
    }
}
