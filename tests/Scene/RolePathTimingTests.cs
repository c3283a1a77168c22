/*
 * Builds a walk of three keys at times 2, 4 and 6 with x of 0, 4 and 8. The tests check that
 * moving the walk's end or start rescales every key's time. They also check that the helper's
 * CutTo, reached by reflection, trims the walk to a span and adds interpolated keys at the cuts.
 */
using System.Linq;
using UnityEngine;
using Vision.MovieDirector.Role.AI;
using Xunit;

public class RolePathTimingTests
{
    static CharacterMotivate Walk()
    {
        var path = new CharacterMotivate();
        for (int i = 0; i < 3; i++)
        {
            path.Keys.Add(new RoleNaviPathKey { time = 2 + 2 * i, position = new Vector3(4 * i, 0, 0), rotation = Quaternion.identity });
        }
        return path;
    }

    [Fact]
    public void StretchingAWalkOnTheTimelineRescalesEveryWaypoint()
    {
        var path = Walk();
        path.end = 10;
        // End 10 stretches [2,6] to [2,10], so the middle key moves from 4 to 6.
        Assert.Equal(new[] { 2f, 6f, 10f }, path.Keys.Select(k => k.time));
        path.start = 0;
        Assert.Equal(new[] { 0f, 5f, 10f }, path.Keys.Select(k => k.time));
        Assert.Equal((0f, 10f), (path.start, path.end));
    }

    [Fact]
    public void CuttingAWalkToAShorterSpanAddsWaypointsAtBothCuts()
    {
        var path = Walk();
        UiKit.Call(typeof(CharacterMotivate).Assembly.GetType("CharacterMotivateHelper"), "CutTo", path, 3f, 5f);
        // Cutting to [3,5] drops the keys at 2 and 6; x at times 3 and 5 lies halfway between
        // neighbours, giving 2 and 6.
        Assert.Equal(new[] { 3f, 4f, 5f }, path.Keys.Select(k => k.time));
        Assert.Equal(new[] { 2f, 4f, 6f }, path.Keys.Select(k => k.position.x));
        Assert.Equal((3f, 5f), (path.start, path.end));
    }

    [Fact]
    public void CuttingAWalkOnAWaypointsTimeKeepsThatWaypointWithoutASecond()
    {
        var path = Walk();
        UiKit.Call(typeof(CharacterMotivate).Assembly.GetType("CharacterMotivateHelper"), "CutTo", path, 4f, 5f);
        var keys = path.Keys.OrderBy(k => k.time).ToList();
        Assert.Equal(new[] { 4f, 5f }, keys.Select(k => k.time));
        Assert.Equal(new[] { 4f, 6f }, keys.Select(k => k.position.x));
    }
}
