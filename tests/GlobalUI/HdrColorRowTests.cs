/*
 * Checks that the HDR colour row splits a colour into a base colour and an intensity, then writes
 * an intensity edit back through the setter it was given.
 */
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class HdrColorRowTests
{
    [Fact]
    public void AnHdrRowShowsBaseColourAndIntensityAndWritesEditsBackAsHdr()
    {
        var row = UiKit.Add<GaldaNixDrawer_ColorHDR>("emission row");
        var block = UiKit.Add<HDRColorBlock>("block", row.gameObject);
        UiKit.Set(row, "block", block);
        var emission = new Color(2, 1, 0, 1);
        try
        {
            // Both delegates close over the local emission, so the setter's writes can be read
            // from it afterwards.
            UiKit.Call(row, "SetColorRef", (System.Func<Color>)(() => emission), (System.Action<Color>)(c => emission = c));
            EngineLoop.RunFrame(0.02f);
            UiKit.Call(row, "UpdateDisplay");
            Assert.Equal(1f, block.Intensity, 3);
            // Emission (2, 1, 0) divided by 2¹ = 2 gives this base, which matches the intensity of
            // 1.
            Assert.True(block.HDRBase == new Color(1, 0.5f, 0, 1));
            EngineLoop.RunFrame(0.02f);
            block.Intensity = 3;
            EngineLoop.RunFrame(0.02f);
            // Intensity 3 scales the base (1, 0.5, 0) by 2³ = 8, giving (8, 4, 0) with alpha kept
            // at 1.
            Assert.True(emission == new Color(8, 4, 0, 1), emission.ToString());
        }
        finally { Object.DestroyImmediate(row.gameObject); }
    }
}
