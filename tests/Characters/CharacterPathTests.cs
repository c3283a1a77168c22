/*
 * Checks CharacterTransformBehaviour.Seek moving a character along CharacterMotivate paths.
 * Between two keys the position is interpolated and the character faces its direction of travel.
 * At a last key the stored rotation is used as it is. Between paths the character waits where the
 * previous path ended, and before every path it stands at the first key of the earliest one. The
 * second test adds the later path first, so the order of paths in the list does not matter.
 */
using UnityEngine;
using Vision.MovieDirector.Role.AI;
using Xunit;

[Collection("UnityEngine loop")]
public class CharacterPathTests
{
    static CharacterMotivate Path(params (float time, float x)[] keys)
    {
        var path = new CharacterMotivate();
        foreach (var k in keys)
            path.Keys.Add(new RoleNaviPathKey { time = k.time, position = new Vector3(k.x, 0, 0), rotation = Quaternion.Euler(0, k.x, 0) });
        return path;
    }

    static CharacterTransformBehaviour Walker(out GameObject go)
    {
        go = new GameObject("walker");
        var character = go.AddComponent<CharacterBehaviour>();
        var moves = go.AddComponent<CharacterTransformBehaviour>();
        moves.Init(character);
        return moves;
    }

    [Fact]
    public void ACharacterWalksBetweenTheKeysOfItsPathFacingWhereItGoes()
    {
        var moves = Walker(out var go);
        moves.GetList().Add(Path((2, 4), (4, 8)));

        moves.Seek(3);
        // 3 s is halfway between the keys at 2 s (x 4) and 4 s (x 8), giving x 6.
        Assert.Equal(6f, go.transform.position.x, 3);
        // The path runs from x 4 to x 8, so the character faces +x.
        Assert.Equal(1f, Vector3.Dot(go.transform.forward, Vector3.right), 3);
        // at the last key the stored pose is taken as it is
        moves.Seek(4);
        Assert.Equal(8f, go.transform.position.x, 3);
        // The stored rotation at the last key is 8 degrees of yaw, not the +x facing of the walk.
        Assert.Equal(8f, go.transform.eulerAngles.y, 2);
        Object.Destroy(go);
    }

    [Fact]
    public void BetweenPathsTheCharacterWaitsAtTheEndOfTheLastOneAndBeforeAllAtTheFirstKey()
    {
        var moves = Walker(out var go);
        moves.GetList().Add(Path((6, 30), (8, 40)));
        moves.GetList().Add(Path((1, 10), (2, 20)));

        moves.Seek(5);
        // 5 s falls between the path ending at 2 s (x 20) and the one starting at 6 s, so the
        // character stays at x 20.
        Assert.Equal(20f, go.transform.position.x, 3);
        moves.Seek(9);
        Assert.Equal(40f, go.transform.position.x, 3);
        moves.Seek(0.5f);
        // 0.5 s is before every key, so the character stands at the first key of the earliest
        // path, x 10.
        Assert.Equal(10f, go.transform.position.x, 3);
        Object.Destroy(go);
    }
}
