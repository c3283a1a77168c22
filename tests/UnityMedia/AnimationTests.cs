using UnityEngine;
using Xunit;

public class AnimationTests
{
    [Fact]
    public void AStateMadeFromAClipTakesItsNameAndLength()
    {
        var clip = new AnimationClip { name = "wave", wrapMode = WrapMode.Loop };
        clip.SetCurve("", typeof(Transform), "localPosition.x", new AnimationCurve(new Keyframe(0f, 0f), new Keyframe(2f, 4f)));

        var state = new Evravel.Data.Character.AnimationStateInfo(clip);

        Assert.True(state.isNameEquals("wave"));
        Assert.Equal(2f, state.destinationState.length);
        Assert.True(state.destinationState.isLooping);
        Assert.True(state.destinationState.hasRootCurves);
        Assert.Equal(2f, state.destinationState.averageSpeed.x);
    }
}
