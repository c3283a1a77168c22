/*
 * Checks two path previews against a character built by Walker, whose motion controller holds a
 * list of paths made from (time, x) keys. The first test wires a PathPreviewInstance to a line
 * renderer and a marker prefab, points it at the character with SetRefer and redraws it with
 * Refresh. The second test drives a motion preview through DisplayMotion. Both tests destroy what
 * they create in finally blocks, and the first also puts the editor setting back, so later tests
 * in the shared Unity collection start clean.
 */
using System.Linq;
using UnityEngine;
using Vision.MovieDirector.Role.AI;
using Xunit;

/// <summary>
/// xUnit runs the tests that share this collection name one after another, so they never drive the
/// engine loop at the same time.
/// </summary>
[Collection("UnityEngine loop")]
public class PathPreviewTests
{
    // A character walking the given paths of (time, x) keys, as its file would set it up.
    static CharacterBehaviour Walker(params float[][] paths)
    {
        var character = new GameObject("role").AddComponent<CharacterBehaviour>();
        var moves = character.gameObject.AddComponent<CharacterTransformBehaviour>();
        moves.Init(character);
        // The controller is stored on the character after Init so that role.TransCtrl, which the
        // test reads later, returns these same moves.
        UiKit.Set(character, "transCtrl", moves);
        foreach (var keys in paths)
        {
            var path = new CharacterMotivate();
            // The flat array is read in pairs of keys[i] as time and keys[i + 1] as x, so an odd
            // length would throw. For example, { 2, 4, 1, 2 } gives a key at t 2, x 4 and then a
            // key at t 1, x 2.
            for (int i = 0; i < keys.Length; i += 2) path.Keys.Add(new RoleNaviPathKey { time = keys[i], position = new Vector3(keys[i + 1], 0, 0) });
            moves.GetList().Add(path);
        }
        return character;
    }

    /// <summary>
    /// Reads the x of every line position in index order, so the asserts can compare the drawn
    /// order directly.
    /// </summary>
    static float[] Xs(LineRenderer line) => Enumerable.Range(0, line.positionCount).Select(i => line.GetPosition(i).x).ToArray();

    [Fact]
    public void APathIsDrawnThroughItsKeysInTimeOrderWithAMarkerOnEachButNotForTwoPoints()
    {
        var setting = Vision.MovieDirector.Editor.Setting;
        // The preview agents are switched on through the global setting. The previous value is
        // kept just above and restored in finally.
        Vision.MovieDirector.Editor.Setting = new EditorSetting { PathPreviewAgentVisible = true };
        // The first path has its keys out of time order, (t 2, x 4) before (t 1, x 2). The second
        // path adds one key at t 5, x 10, so the time-ordered drawing across both paths is x 2, 4,
        // 10.
        var role = Walker(new float[] { 2, 4, 1, 2 }, new float[] { 5, 10 });
        var preview = new GameObject("path preview").AddComponent<PathPreviewInstance>();
        var line = preview.gameObject.AddComponent<LineRenderer>();
        UiKit.Set(preview, "line", line);
        var marker = new GameObject("marker").AddComponent<RecycleableGameObject>();
        // The prefab sits under the preview so GetComponentsInChildren sees it, which is why
        // Markers filters it out by reference.
        marker.transform.SetParent(preview.transform);
        var ds = UiKit.Get(preview, "ds");
        // The prefab field on the pool object held in ds is set directly, so every marker the
        // preview spawns is a copy of this one.
        ds.GetType().GetField("prefab").SetValue(ds, marker);
        // Lists the x of each spawned marker in ascending order, leaving out the prefab.
        float[] Markers() => preview.GetComponentsInChildren<RecycleableGameObject>().Where(m => m != marker).Select(m => m.transform.position.x).OrderBy(x => x).ToArray();
        try
        {
            UiKit.Call(preview, "SetRefer", role);
            UiKit.Call(preview, "Refresh");
            Assert.Equal(new[] { 2f, 4f, 10f }, Xs(line));
            Assert.Equal(new[] { 2f, 4f, 10f }, Markers());
            // The stored first key still has time 1, so the preview sorts for drawing without
            // reordering the path's own key list.
            Assert.Equal(1f, role.TransCtrl.GetList()[0].Keys[0].time);
            // Dropping the second path leaves only two keys. For two points the preview draws no
            // line and spawns no markers.
            role.TransCtrl.GetList().RemoveAt(1);
            UiKit.Call(preview, "Refresh");
            Assert.Equal(0, line.positionCount);
            Assert.Empty(Markers());
        }
        finally
        {
            Vision.MovieDirector.Editor.Setting = setting;
            Object.DestroyImmediate(preview.gameObject);
            Object.DestroyImmediate(role.gameObject);
        }
    }

    [Fact]
    public void AMotionsPreviewShowsThePathASecondEitherSideAndMarksWhereTheMotionStartsAndEnds()
    {
        // 路径上 x 与时间相同
        var role = Walker(new float[] { 0, 0, 4, 4, 10, 10 });
        var preview = UiKit.Add<TimelineCharacter_MotionPreview>("motion preview");
        var line = preview.gameObject.AddComponent<LineRenderer>();
        var (from, to) = (new GameObject("from").transform, new GameObject("to").transform);
        foreach (var (field, value) in new (string, object)[] { ("line", line), ("agentFrom", from), ("agentTo", to) }) UiKit.Set(preview, field, value);
        try
        {
            // The motion spans t 3 to 5. Because x equals time on this path, a second either side
            // gives x 2 to 6, with the key at x 4 in between.
            UiKit.Call(preview, "DisplayMotion", new CharacterMotion { start = 3, end = 5 }, role, (System.Func<bool>)(() => false));
            Assert.Equal(new[] { 2f, 4f, 6f }, Xs(line));
            // Points are lifted 0.1 above the path.
            Assert.Equal(0.1f, line.GetPosition(0).y, 4);
            // The two agents mark the motion's own start and end, x 3 and 5.
            Assert.Equal((3f, 5f), (from.position.x, to.position.x));
        }
        finally
        {
            foreach (var t in new[] { preview.transform, from, to, role.transform }) Object.DestroyImmediate(t.gameObject);
        }
    }
}
