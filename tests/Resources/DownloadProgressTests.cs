/*
 * Checks the download box. The GUI object hides itself on its first frame when there is no
 * download, and EnableGUI shows it for the static DetailProvider. Each frame then copies the
 * title, description and progress, and Close hides the box and clears the provider.
 * ClearProperties in finally resets the static state for later tests.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class DownloadProgressTests
{
    /// <summary>
    /// A provider whose progress the test changes between frames.
    /// </summary>
    sealed class Download : DownloadProgressDetailProvider
    {
        public float Progress;
        public string GetTitle() => "下载模型";
        public string GetDescription() => "tree.zip";
        public float GetProgress() => Progress;
    }

    [Fact]
    public void TheDownloadBoxFollowsItsDownloadEachFrameAndClosingItForgetsTheDownload()
    {
        var go = new GameObject("downloader", typeof(RectTransform));
        go.SetActive(false);
        var gui = go.AddComponent<DownloaderGUI>();
        var title = UiKit.Add<Text>("title", go);
        var tips = UiKit.Add<Text>("tips", go);
        var bar = UiKit.Add<Slider>("bar", go);
        var close = UiKit.Add<Button>("close", go);
        UiKit.Set(gui, "titleText", title);
        UiKit.Set(gui, "tipsText", tips);
        UiKit.Set(gui, "progressSlider", bar);
        UiKit.Set(gui, "Cancel", UiKit.Add<Button>("cancel", go));
        UiKit.Set(gui, "Close", close);
        go.SetActive(true);
        try
        {
            EngineLoop.RunFrame(0.02f);
            // With no DetailProvider set, one frame is enough for the box to hide itself.
            Assert.False(go.activeSelf);
            var download = new Download { Progress = 0.4f };
            DownloaderGUI.DetailProvider = download;
            DownloaderGUI.EnableGUI();
            EngineLoop.RunFrame(0.02f);
            Assert.Equal("下载模型", title.text);
            Assert.Equal("tree.zip", tips.text);
            Assert.Equal(0.4f, bar.value, 4);
            download.Progress = 1.7f;
            EngineLoop.RunFrame(0.02f);
            // A progress of 1.7 shows as 1, because a Slider clamps its value to its maximum,
            // which is 1 by default.
            Assert.Equal(1f, bar.value);

            close.onClick.Invoke();
            Assert.False(go.activeSelf);
            Assert.Null(DownloaderGUI.DetailProvider);
        }
        finally
        {
            DownloaderGUI.ClearProperties();
            Object.DestroyImmediate(go);
        }
    }
}
