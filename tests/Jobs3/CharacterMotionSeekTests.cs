using System.Collections.Generic;
using System.Reflection;
using Evravel.Data.Character;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class CharacterMotionSeekTests
{
    const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    static object Read(Animator a, string p) => typeof(Animator).GetProperty(p, Any).GetValue(a);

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
        typeof(CharacterMotionBehaviour).GetField("states", Any).SetValue(behaviour, states);
        var updator = new UnityAnimatorUpdator(animator, behaviour);

        updator.Flash(new CharacterMotion { motion = "walk", loopAnimate = true, start = 10, end = 20 }, 15f);
        Assert.Equal("Base.Walk", Read(animator, "currentState"));
        Assert.Equal(0.5f, (float)Read(animator, "normalizedTime"), 4);
        Assert.Equal(0f, animator.speed);

        updator.Flash(new CharacterMotion { motion = "wave", start = 10, end = 20 }, 15f);
        Assert.Equal("Base.Wave", Read(animator, "currentState"));
        Assert.Equal(1f, (float)Read(animator, "normalizedTime"), 4);

        // before its start a motion shows its first frame
        updator.Flash(new CharacterMotion { motion = "walk", loopAnimate = true, start = 10, end = 20 }, 3f);
        Assert.Equal(0f, (float)Read(animator, "normalizedTime"), 4);
        Object.Destroy(go);
    }
}
