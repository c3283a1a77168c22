/*
 * Builds a preview window from loose UI parts and a URL-sourced VideoPlayer, then walks it through
 * Init, ApplyConfig, pause and apply. Init runs first because it gives the player a render texture
 * sized from the display image and shows that texture there. ApplyConfig then sets the title and
 * URL and, one frame later, leaves the pause button showing.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

[Collection("UnityEngine loop")]
public class VideoPreviewWindowTests
{
    [Fact]
    public void APreviewPlaysIntoATextureOfTheDisplaySizeAndApplyRunsTheCallback()
    {
        var window = UiKit.Add<VideoPreviewWindow>("preview");
        var (play, pause, apply) = (FrameKit.Put<Button>(window, "play"), FrameKit.Put<Button>(window, "pause"), FrameKit.Put<Button>(window, "apply"));
        var (slider, state) = (FrameKit.Put<Slider>(window, "progessSlider"), FrameKit.Put<Text>(window, "playbackStateField"));
        var title = FrameKit.Put<Text>(window, "titleText");
        window.displayer = UiKit.Add<RawImage>("display", window.gameObject);
        window.displayer.rectTransform.sizeDelta = new Vector2(320, 180);
        var player = window.player = window.gameObject.AddComponent<VideoPlayer>();
        // With playOnAwake off, the player does not start on its own before ApplyConfig.
        player.playOnAwake = false;
        player.source = VideoSource.Url;
        try
        {
            UiKit.Call(window, "Init");
            Assert.Equal((320, 180), (player.targetTexture.width, player.targetTexture.height));
            Assert.Same(player.targetTexture, window.displayer.texture);
            bool applied = false;
            UiKit.Call(window, "ApplyConfig", new TelvarelAssetInfo { name = "海浪" }, "file:///tmp/wave.mp4", (System.Action)(() => applied = true));
            FrameKit.Frames(1);
            Assert.Equal(("海浪 - 预览", "file:///tmp/wave.mp4"), (title.text, player.url));
            Assert.True(!play.gameObject.activeSelf && pause.gameObject.activeSelf);
            // 长度未知: 进度显示 "-- / --", 按住拖动也不跳到开头
            Assert.Equal("-- / --", state.text);
            player.time = 3;
            Input.SetMouseButton(0, true);
            slider.value = 0.5f;
            Assert.Equal(3, player.time);
            Input.SetMouseButton(0, false);

            pause.onClick.Invoke();
            FrameKit.Frames(1);
            Assert.True(play.gameObject.activeSelf && !pause.gameObject.activeSelf);
            // Apply runs the callback handed to ApplyConfig and hides the window.
            apply.onClick.Invoke();
            Assert.True(applied && !window.gameObject.activeSelf);
        }
        finally
        {
            // The button is released here too, so a failed assert does not leave it held for later
            // tests.
            Input.SetMouseButton(0, false);
            FrameKit.Destroy(window);
        }
    }
}
