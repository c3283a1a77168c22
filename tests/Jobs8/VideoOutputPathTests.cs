using System;
using System.IO;
using RenderHeads.Media.AVProMovieCapture;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jobs8
{
    [Collection("UnityEngine loop")]
    public class VideoOutputPathTests
    {
        [Fact]
        public void TheOutputWindowProposesAPathNamedAfterSizeAndRateAndGivesATypedPathTheFormatsExtension()
        {
            var go = new GameObject("video output", typeof(RectTransform));
            var parts = new GameObject("providers");
            parts.SetActive(false);
            var window = go.AddComponent<VideoOutputWindow>();
            foreach (var b in new[] { "Close", "Cancel", "OutputButton" }) UiKit.Set(window, b, UiKit.Add<Button>(b, parts));
            var format = parts.AddComponent<VideoOutputWindowFormatProvider>();
            var mp4 = new VideoOutputWindowFormatProvider.formatToggle(VideoFormat.Mp4) { toggle = UiKit.Add<Toggle>("mp4", parts) };
            mp4.toggle.isOn = true;
            UiKit.Set(format, "formats", new[] { mp4 });
            var fps = parts.AddComponent<VideoOutputWindowFPSProvider>();
            UiKit.Set(fps, "FPSs", new VideoOutputWindowFPSProvider.frameRateToggle[0]);
            var resolution = parts.AddComponent<VideoOutputWindowResolutionProvider>();
            UiKit.Set(resolution, "toggles", new VideoOutputWindowResolutionProvider.resolutionToggle[0]);
            var info = parts.AddComponent<VideoOutputWindowOutputInfoProvider>();
            var path = UiKit.Add<InputField>("path", parts);
            UiKit.Set(info, "fileDirInputField", path);
            foreach (var (f, v) in new (string, object)[] { ("format", format), ("fps", fps), ("resolution", resolution), ("info", info) }) UiKit.Set(window, f, v);
            var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            try
            {
                EngineLoop.RunFrame(0.02f);
                Assert.False(go.activeSelf);
                Assert.Equal("视频发布", window.Title);
                Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "未命名工程 768x576@25fps.mp4"), path.text);

                path.text = Path.Combine(dir, "take");
                var config = (VideoOutputConfig)Kit.Call(window, "CreateConfig");
                Assert.Equal(Path.Combine(dir, "take.mp4"), config.outputDir);
                Assert.True(Directory.Exists(dir));
                Assert.Equal((768, 576, CaptureBase.FrameRate._25fps, VideoFormat.Mp4), (config.Width, config.Height, config.frameRate, config.videoType));
            }
            finally
            {
                UnityEngine.Object.DestroyImmediate(go);
                UnityEngine.Object.DestroyImmediate(parts);
                if (Directory.Exists(dir)) Directory.Delete(dir);
            }
        }
    }
}
