/*
 * Checks that UnityAnimatorUpdator.Flash poses an Animator for a motion at a given time. It picks
 * the state whose condition equals the motion name, sets the normalized time from how far the time
 * lies past the motion's start, and freezes the animator at speed 0. Looping clips wrap around,
 * others hold their last frame, and a time before the start shows the first frame.
 */
using System.Collections.Generic;
using Evravel.Data.Character;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class CharacterMotionSeekTests
{
    [Fact]
    public void SeekingPosesTheMotionFrozenAtItsOffsetLoopsWrapAndOthersHoldTheLastFrame()
    {
        var go = new GameObject("character");
        var animator = go.AddComponent<Animator>();
        var behaviour = go.AddComponent<CharacterMotionBehaviour>();
        var states = new List<AnimationStateInfo>
        {
            new AnimationStateInfo { stateName = "Base.Walk", condition = "walk", destinationState = new AnimationClipInfo { length = 2f, isLooping = true } },
            new AnimationStateInfo { stateName = "Base.Wave", condition = "wave", destinationState = new AnimationClipInfo { length = 2f } },
        };
        // The states are set by reflection; each condition is what a motion's name is matched
        // against.
        UiKit.Set(behaviour, "states", states);
        var updator = new UnityAnimatorUpdator(animator, behaviour);

        updator.Flash(new CharacterMotion { motion = "walk", loopAnimate = true, start = 10, end = 20 }, 15f);
        Assert.Equal("Base.Walk", UiKit.Get(animator, "currentState"));
        // 15 - 10 = 5 s into a 2 s looping clip; 5 mod 2 = 1 s, and 1 / 2 = 0.5.
        Assert.Equal(0.5f, (float)UiKit.Get(animator, "normalizedTime"), 4);
        Assert.Equal(0f, animator.speed);

        updator.Flash(new CharacterMotion { motion = "wave", start = 10, end = 20 }, 15f);
        Assert.Equal("Base.Wave", UiKit.Get(animator, "currentState"));
        // The same 5 s into a 2 s clip that does not loop is clamped to the end, 1.
        Assert.Equal(1f, (float)UiKit.Get(animator, "normalizedTime"), 4);

        // before its start a motion shows its first frame
        updator.Flash(new CharacterMotion { motion = "walk", loopAnimate = true, start = 10, end = 20 }, 3f);
        Assert.Equal(0f, (float)UiKit.Get(animator, "normalizedTime"), 4);
        Object.Destroy(go);
    }
}
