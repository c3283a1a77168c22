/*
 * Checks AudioSourceConfig carrying loop, volume, pitch, spatial blend and priority from one
 * AudioSource to another, and how VisionAudioClip reports Length.
 */
using UnityEngine;
using Xunit;

public class AudioTests
{
    [Fact]
    public void AConfigCarriesTheSettingsFromOneSourceToAnother()
    {
        var from = new GameObject("from").AddComponent<AudioSource>();
        from.loop = true;
        from.volume = 0.25f;
        from.pitch = 1.5f;
        from.spatialBlend = 0.75f;
        from.priority = 7;
        var to = new GameObject("to").AddComponent<AudioSource>();

        new AudioSourceConfig(from).SetTo(to);

        Assert.True(to.loop);
        Assert.Equal(0.25f, to.volume);
        Assert.Equal(1.5f, to.pitch);
        Assert.Equal(0.75f, to.spatialBlend);
        Assert.Equal(7, to.priority);
        Object.DestroyImmediate(from.gameObject);
        Object.DestroyImmediate(to.gameObject);
    }

    [Fact]
    public void ALoopingClipHasNoLength()
    {
        // 22050 samples at 44100 Hz last 0.5 s, but once LoopPlay is set, Length reads 0.
        var clip = new VisionAudioClip { clip = AudioClip.Create("beep", 22050, 2, 44100, false) };

        Assert.Equal(0.5f, clip.Length);
        clip.LoopPlay = true;
        Assert.Equal(0f, clip.Length);
    }
}
