/*
 * Checks the colour helpers. RGB and HSV structs convert into each other with hue scaled to 0..1.
 * An HDR colour splits into a base colour and an intensity and back. RawComponent returns the
 * existing component instead of adding a second one.
 */
using TalbevikCor.Unity.Common;
using UnityEngine;
using Xunit;

public class MonoHelperTests
{
    [Fact]
    public void RgbAndHsvConvertBothWaysThroughTheProjectsStructs()
    {
        // Orange (1, 0.5, 0): the max of 1 gives V 1, the min of 0 gives S 1, and a hue of 30
        // degrees becomes 30/360.
        HSV orange = new RGB(1f, 0.5f, 0f);
        Assert.Equal(30f / 360f, orange.H, 4);
        Assert.Equal(1f, orange.S, 4);
        Assert.Equal(1f, orange.V, 4);

        // The max of 0.8 and the min of 0.8 * (1 - 0.5) = 0.4 give r 0.4 and b 0.8; at 200 degrees
        // g falls to 0.8 - (20/60) * 0.4 = 0.6667.
        RGB back = new HSV(200f / 360f, 0.5f, 0.8f);
        Assert.Equal(0.4f, back.r, 4);
        Assert.Equal(0.6667f, back.g, 4);
        Assert.Equal(0.8f, back.b, 4);
    }

    [Fact]
    public void AnHdrColourSplitsIntoItsBaseAndIntensityAndBack()
    {
        var hdr = new Color(4f, 2f, 1f, 0.5f);
        // The expected numbers fit dividing each channel by 2^intensity: 4/4 = 1 and 1/4 = 0.25,
        // while alpha stays 0.5.
        Color baseColor = MonoHelper.HDR(hdr, out float intensity);
        Assert.Equal(2f, intensity, 4);
        Assert.Equal(1f, baseColor.r, 4);
        Assert.Equal(0.25f, baseColor.b, 4);
        Assert.Equal(0.5f, baseColor.a, 4);
        // Applying the intensity again restores r = 1 * 2^2 = 4.
        Assert.Equal(4f, MonoHelper.HDR(baseColor, intensity).r, 4);
    }

    [Fact]
    public void RawComponentAddsTheComponentOnlyOnce()
    {
        var go = new GameObject("raw");
        var first = MonoHelper.RawComponent<CoroutineProbe>(go);
        Assert.Same(first, MonoHelper.RawComponent<CoroutineProbe>(go));
    }

    private class CoroutineProbe : MonoBehaviour
    {
    }
}
