/*
 * Checks that VideoOutputWindow builds the default output path and the capture configuration. The
 * window's buttons and providers sit on an inactive providers object, and the FPS and resolution
 * providers get empty option arrays so their defaults apply. After one frame the window has hidden
 * itself, set its title and proposed a Desktop file named after the unnamed project, size and
 * rate, with the .mp4 extension of the chosen format. CreateConfig then adds the extension to a
 * typed path, creates its folder and carries the size, rate and format.
 */
using System;
using System.IO;
using RenderHeads.Media.AVProMovieCapture;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class VideoOutputPathTests
{
    [Fact]
    public void TheOutputPathIsNamedAfterSizeAndRateAndGetsTheFormatsExtension()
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
        UiKit.Set(window, "format", format);
        // 没有分辨率和帧率选项: 用免费的默认 768x576, 25fps
        UiKit.Set(window, "fps", parts.AddComponent<VideoOutputWindowFPSProvider>());
        UiKit.Set(window, "resolution", parts.AddComponent<VideoOutputWindowResolutionProvider>());
        UiKit.Set(UiKit.Get(window, "fps"), "FPSs", new VideoOutputWindowFPSProvider.frameRateToggle[0]);
        UiKit.Set(UiKit.Get(window, "resolution"), "toggles", new VideoOutputWindowResolutionProvider.resolutionToggle[0]);
        var info = parts.AddComponent<VideoOutputWindowOutputInfoProvider>();
        UiKit.Set(window, "info", info);
        var path = FrameKit.Put<InputField>(info, "fileDirInputField");
        var title = FrameKit.Put<Text>(window, "titleText");
        var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        try
        {
            FrameKit.Frames(1);
            Assert.False(go.activeSelf);
            Assert.Equal("视频发布", title.text);
            Assert.Equal(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Desktop), "未命名工程 768x576@25fps.mp4"), path.text);

            // A path without an extension, in a folder that does not exist yet, shows that
            // CreateConfig adds .mp4 and creates the folder.
            path.text = Path.Combine(dir, "take");
            var config = (VideoOutputConfig)UiKit.Call(window, "CreateConfig");
            Assert.Equal(Path.Combine(dir, "take.mp4"), config.outputDir);
            Assert.True(Directory.Exists(dir));
            Assert.Equal((768, 576, CaptureBase.FrameRate._25fps, VideoFormat.Mp4), (config.Width, config.Height, config.frameRate, config.videoType));
        }
        finally
        {
            FrameKit.Destroy(go, parts);
            if (Directory.Exists(dir)) Directory.Delete(dir);
        }
    }
}
