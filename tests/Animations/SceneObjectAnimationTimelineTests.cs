/*
 * Places entry, move and exit clips on an AnimateTransformAnimate and seeks through them. AddAt
 * sets the playhead, calls Mark and then UpdateAnimate with a clip of the given type and class,
 * and the asserted start times follow that playhead. Player.Time is shared, so each test puts it
 * back to 0 in finally.
 */
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class SceneObjectAnimationTimelineTests
{
    static void AddAt(AnimateTransformAnimate anim, float time, string type, string cls)
    {
        Player.Time.time = time;
        UiKit.Call(anim, "Mark");
        UiKit.Call(anim, "UpdateAnimate", new AnimationInfo { Type = type, Class = cls });
    }

    [Fact]
    public void EntryMoveAndExitClipsShowTheObjectOnlyInItsSpanAndMoveItAlongThePath()
    {
        var box = new GameObject("box");
        box.transform.position = new Vector3(1, 0, 0);
        var anim = new AnimateTransformAnimate(box.transform);
        try
        {
            AddAt(anim, 2f, "出场动画", nameof(AnimSc_T01_ActiveGameObject));
            AddAt(anim, 4f, "强调动画", nameof(AnimSc_T01_MoveGameobjects));
            AddAt(anim, 3f, "退场动画", nameof(AnimSc_T01_DeactiveGameObject));
            // The entry added at 2 runs from 2 to 2.5; the exit asked for at 3 starts at 4.51
            // instead, after the move placed at 4.
            Assert.Equal(2f, anim.Entry.AnimateClip.start);
            Assert.Equal(2.5f, anim.Entry.AnimateClip.end);
            Assert.Equal(4.51f, anim.Exit.AnimateClip.start, 4);
            Assert.Single(anim.StrongProperties);

            // 4.25 lies halfway through the move, so the box is shown and partway along its path
            // from (1, 0, 0).
            anim.Seek(4.25f);
            Assert.True(box.activeSelf);
            Assert.Equal(new Vector3(2.5f, 0, 1.5f), box.transform.position);
            // Before the entry and after the exit the box is hidden; at the entry's start it is
            // shown again.
            anim.Seek(1f);
            Assert.False(box.activeSelf);
            anim.Seek(5.5f);
            Assert.False(box.activeSelf);
            anim.Seek(2f);
            Assert.True(box.activeSelf);
        }
        finally
        {
            Player.Time.time = 0;
            Object.DestroyImmediate(box);
        }
    }

    [Fact]
    public void AMoveAddedInANarrowGapShrinksToFitBetweenItsNeighbours()
    {
        var box = new GameObject("box");
        var anim = new AnimateTransformAnimate(box.transform);
        try
        {
            AddAt(anim, 2f, "出场动画", nameof(AnimSc_T01_ActiveGameObject));
            AddAt(anim, 2.6f, "退场动画", nameof(AnimSc_T01_DeactiveGameObject));
            AddAt(anim, 2.55f, "强调动画", nameof(AnimSc_T01_MoveGameobjects));
            var move = anim.Strong[0].AnimateClip;
            // The entry ends at 2.5 and the exit starts at 2.6, so the move asked for at 2.55 is
            // squeezed to 2.51 to 2.59, keeping 0.01 from each neighbour.
            Assert.Equal(2.51f, move.start, 4);
            Assert.Equal(2.59f, move.end, 4);
        }
        finally
        {
            Player.Time.time = 0;
            Object.DestroyImmediate(box);
        }
    }
}
