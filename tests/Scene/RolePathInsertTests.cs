/*
 * Drives a RoleNaviPathLineRenderer that is wired while inactive, draws a two-key path in grey,
 * then inserts a key from a simulated click on the first segment. The new key's time comes from
 * how far along the segment the hit point lies. The clickable view line and the per-segment box
 * colliders are rebuilt after the insert.
 */
using System.Collections.Generic;
using UnityEngine;
using Vision.MovieDirector.Role.AI;
using Xunit;

[Collection("UnityEngine loop")]
public class RolePathInsertTests
{
    [Fact]
    public void ClickingTheGreyPathInsertsAKeyTimedByWhereTheClickFallsAndEachSegmentGetsAHitBox()
    {
        var go = new GameObject("path renderer");
        // The object stays inactive while its three line renderers are assigned, and is only
        // activated once they are all in place.
        go.SetActive(false);
        var r = go.AddComponent<RoleNaviPathLineRenderer>();
        var view = new GameObject("view").AddComponent<LineRenderer>();
        UiKit.Set(r, "wayPointRenderer", new GameObject("line").AddComponent<LineRenderer>());
        UiKit.Set(r, "previewWayPoint", new GameObject("preview").AddComponent<LineRenderer>());
        UiKit.Set(r, "wayPointView", view);
        go.SetActive(true);
        try
        {
            var path = new CharacterMotivate
            {
                Keys = new List<RoleNaviPathKey>
                {
                    new RoleNaviPathKey { time = 2, position = Vector3.zero },
                    new RoleNaviPathKey { time = 6, position = new Vector3(4, 0, 0) },
                }
            };
            UiKit.Call(r, "DrawGrey", path);
            Assert.True(view.enabled);
            // View points sit 0.25 above the path keys, so the second key at x 4 appears at (4,
            // 0.25, 0).
            Assert.Equal(new Vector3(4, 0.25f, 0), view.GetPosition(1));

            // The hit at x 1 is a quarter of the way from x 0 to x 4 between keys 0 and 1, so the
            // time is 2 + 0.25 × (6 − 2) = 3.
            UiKit.Call(r, "Insert", 0, 1, new RaycastHit { point = new Vector3(1, 0, 0) });
            Assert.Equal(3, path.Keys.Count);
            Assert.Equal(3f, path.Keys[1].time, 4);
            Assert.Equal(new Vector3(1, 0, 0), path.Keys[1].position);
            // One insert leaves the path's version counter at 1.
            Assert.Equal(1, path.version);
            Assert.Equal(3, view.positionCount);
            Assert.Equal(new Vector3(1, 0.25f, 0), view.GetPosition(1));

            // 每段一个可点击的盒子, 长度与位置随段
            var boxes = go.GetComponentsInChildren<BoxCollider>();
            // Box length follows segment length: x 0 to 1 gives 1, and x 1 to 4 gives 3.
            Assert.Equal(new[] { 1f, 3f }, System.Linq.Enumerable.Select(boxes, b => b.size.z));
            // The second box is centred between x 1 and x 4, at 2.5, and raised by the same 0.25.
            Assert.Equal(new Vector3(2.5f, 0.25f, 0), boxes[1].transform.position);
        }
        finally
        {
            Object.DestroyImmediate(go);
        }
    }
}
