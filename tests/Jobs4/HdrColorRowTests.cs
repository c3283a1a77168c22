using UnityEngine;
using Xunit;

namespace Jobs4
{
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
                Jobs0Kit.Call(row, "SetColorRef", (System.Func<Color>)(() => emission), (System.Action<Color>)(c => emission = c));
                EngineLoop.RunFrame(0.02f);
                Jobs0Kit.Call(row, "UpdateDisplay");
                Assert.Equal(1f, block.Intensity, 3);
                Assert.Equal(1f, block.HDRBase.r, 3);
                Assert.Equal(0.5f, block.HDRBase.g, 3);
                EngineLoop.RunFrame(0.02f);

                block.Intensity = 3;
                EngineLoop.RunFrame(0.02f);
                Assert.Equal(8f, emission.r, 3);
                Assert.Equal(4f, emission.g, 3);
                Assert.Equal(0f, emission.b, 3);
            }
            finally
            {
                Object.DestroyImmediate(row.gameObject);
            }
        }
    }
}
