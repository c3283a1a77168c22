using System;
using RenderHeads.Media.AVProMovieCapture;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jobs4
{
    [Collection("UnityEngine loop")]
    public class FrameRateLicenceTests
    {
        [Fact]
        public void WithNobodySignedInALockedFrameRateFallsBackToTheFreeDefault()
        {
            Assert.Null(EvravelLoginWindow.SigninedUser);
            var go = new GameObject("fps", typeof(RectTransform));
            go.SetActive(false);
            var provider = go.AddComponent<VideoOutputWindowFPSProvider>();
            Toggle Option(string name) => UiKit.Add<Toggle>(name, go);
            var free = Option("25");
            var locked = Option("60");
            var alsoFree = Option("30");
            UiKit.Set(provider, "FPSs", new[]
            {
                new VideoOutputWindowFPSProvider.frameRateToggle(CaptureBase.FrameRate._25fps) { toggle = free, userType = 0 },
                new VideoOutputWindowFPSProvider.frameRateToggle((CaptureBase.FrameRate)60) { toggle = locked },
                new VideoOutputWindowFPSProvider.frameRateToggle((CaptureBase.FrameRate)30) { toggle = alsoFree, userType = 0 },
            });
            try
            {
                free.isOn = false;
                locked.isOn = true;
                Assert.Equal(CaptureBase.FrameRate._25fps, provider.GetFrameRate());
                Assert.True(free.isOn);

                free.isOn = false;
                locked.isOn = false;
                alsoFree.isOn = true;
                Assert.Equal((CaptureBase.FrameRate)30, provider.GetFrameRate());
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(go);
            }
        }
    }
}
