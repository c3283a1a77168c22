/*
 * Exercises the editor's CutTo, found by type name, on a three-key walk. The keys are at t 2
 * (origin), t 6 (x 4, turned 90 degrees) and t 10 (x 4, z 8). When a cut boundary falls inside the
 * walk, keys outside the cut are dropped and a key is interpolated at the boundary. When the
 * boundary lies on a key, that key is reused, and a cut lying wholly past the walk leaves the keys
 * as they were.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Vision.MovieDirector.Role.AI;
using Xunit;

[Collection("UnityEngine loop")]
public class RolePathCutTests
{
    static RoleNaviPath_2_0 Path() => new RoleNaviPath_2_0
    {
        Keys = new List<RoleNaviPathKey>
        {
            new RoleNaviPathKey { time = 2, position = Vector3.zero, rotation = Quaternion.identity },
            new RoleNaviPathKey { time = 6, position = new Vector3(4, 0, 0), rotation = Quaternion.Euler(0, 90, 0) },
            new RoleNaviPathKey { time = 10, position = new Vector3(4, 0, 8), rotation = Quaternion.identity },
        }
    };

    static void Cut(RoleNaviPath_2_0 path, float begin, float end)
    {
        UiKit.Call(UiKit.Type("Vision.MovieDirector.Role.AI.RoleNaviPath_2_0_Editor"), "CutTo", path, begin, end);
    }

    [Fact]
    public void CuttingAWalkKeepsTheStretchBetweenTheCutsWithKeysPlacedOnTheWayAtBothEnds()
    {
        var path = Path();
        // Cut at 3 is a quarter of the way from t 2 to t 6, giving x 1. Cut at 8 is halfway from t
        // 6 to t 10, giving (4, 0, 4). The keys at t 2 and t 10 are dropped.
        Cut(path, 3, 8);
        Assert.Equal(new[] { 3f, 6f, 8f }, path.Keys.Select(k => k.time));
        Assert.Equal(new Vector3(1, 0, 0), path.Keys[0].position);
        Assert.Equal(new Vector3(4, 0, 4), path.Keys[2].position);
        // 插入的点沿用前一个点的朝向
        Assert.Equal(Quaternion.Euler(0, 90, 0), path.Keys[2].rotation);
        // The path's start and end take the cut bounds.
        Assert.Equal(3f, path.start);
        Assert.Equal(8f, path.end);
    }

    [Fact]
    public void ACutOutsideTheWalkOrPastOneEndLeavesNoStrayKeys()
    {
        var path = Path();
        // Both bounds lie after the last key at t 10, so no key is added or removed.
        Cut(path, 11, 14);
        Assert.Equal(new[] { 2f, 6f, 10f }, path.Keys.Select(k => k.time));

        // 只越过结尾: 开头补点, 结尾不补
        Cut(path, 4, 20);
        Assert.Equal(new[] { 4f, 6f, 10f }, path.Keys.Select(k => k.time));
        // Cut at 4 is halfway from t 2 to t 6, giving x 2. The key at t 2 is dropped, and the key
        // at t 10 stays because 20 is past it.
        Assert.Equal(new Vector3(2, 0, 0), path.Keys[0].position);
    }

    [Fact]
    public void ACutOnAKeysTimeKeepsThatKeyWithoutAddingASecond()
    {
        var path = Path();
        // The begin bound lands exactly on the key at t 6, so that key is kept as the first one.
        // The end at 8 gets an interpolated key, and the keys at t 2 and t 10 are dropped.
        Cut(path, 6, 8);
        Assert.Equal(new[] { 6f, 8f }, path.Keys.Select(k => k.time));
        Assert.Equal(new Vector3(4, 0, 0), path.Keys[0].position);
    }
}
