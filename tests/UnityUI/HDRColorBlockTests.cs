/*
 * Checks HDRColorBlock. Its reported colour is HDRBase times two to the power of Intensity, so
 * base (0.5, 0.25) at intensity 2 gives (2, 1) with alpha 1. Setting the base keeps the intensity,
 * and onColorChanged fires once, in the next frame.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class HDRColorBlockTests
{
    [Fact]
    public void AnHdrSwatchKeepsItsIntensityInAlphaAndReportsOneColourAFrame()
    {
        var block = UiKit.Add<HDRColorBlock>("emission");
        EngineLoop.RunFrame();
        var heard = new List<Color>();
        block.onColorChanged.AddListener(heard.Add);

        block.Intensity = 2;
        Assert.Equal(0.7f, block.color.a, 3);
        block.HDRBase = new Color(0.5f, 0.25f, 0, 0.1f);
        Assert.Equal(2f, block.Intensity, 3);
        Assert.Empty(heard);
        EngineLoop.RunFrame();
        var hdr = Assert.Single(heard);
        Assert.Equal(2f, hdr.r, 3);
        Assert.Equal(1f, hdr.g, 3);
        Assert.Equal(1f, hdr.a);
        EngineLoop.RunFrame();
        Assert.Single(heard);
        Object.Destroy(block.gameObject);
    }
}
