using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;

namespace Jobs8
{
    [Collection("UnityEngine loop")]
    public class VideoPreviewWindowTests
    {
        [Fact]
        public void APreviewPlaysTheAssetsUrlIntoATextureOfTheDisplaySizeAndApplyRunsTheCallbackAndCloses()
        {
            var go = new GameObject("preview", typeof(RectTransform));
            var window = go.AddComponent<VideoPreviewWindow>();
            var buttons = new Button[3];
            for (int i = 0; i < 3; i++) UiKit.Set(window, new[] { "play", "pause", "apply" }[i], buttons[i] = UiKit.Add<Button>("b" + i, go));
            var slider = UiKit.Add<Slider>("progress", go);
            var state = UiKit.Add<Text>("state", go);
            UiKit.Set(window, "progessSlider", slider);
            UiKit.Set(window, "playbackStateField", state);
            UiKit.Set(window, "titleText", UiKit.Add<Text>("title", go));
            window.displayer = UiKit.Add<RawImage>("display", go);
            window.displayer.rectTransform.sizeDelta = new Vector2(320, 180);
            window.player = go.AddComponent<VideoPlayer>();
            window.player.playOnAwake = false;
            window.player.source = VideoSource.Url;
            try
            {
                Kit.Call(window, "Init");
                Assert.Equal((320, 180), (window.player.targetTexture.width, window.player.targetTexture.height));
                Assert.Same(window.player.targetTexture, window.displayer.texture);
                bool applied = false;
                Kit.Call(window, "ApplyConfig", new TelvarelAssetInfo { name = "海浪" }, "file:///tmp/wave.mp4", (System.Action)(() => applied = true));
                EngineLoop.RunFrame(0.02f);
                Assert.Equal("海浪 - 预览", window.Title);
                Assert.Equal("file:///tmp/wave.mp4", window.player.url);
                Assert.Equal((false, true, true), (buttons[0].gameObject.activeSelf, buttons[1].gameObject.activeSelf, window.player.isPlaying));
                // 长度未知: 进度显示 "-- / --", 按住拖动也不跳到开头
                Assert.Equal("-- / --", state.text);
                window.player.time = 3;
                Input.SetMouseButton(0, true);
                slider.value = 0.5f;
                Assert.Equal(3, window.player.time);
                Input.SetMouseButton(0, false);

                buttons[1].onClick.Invoke();
                EngineLoop.RunFrame(0.02f);
                Assert.True(buttons[0].gameObject.activeSelf && !buttons[1].gameObject.activeSelf);
                buttons[2].onClick.Invoke();
                Assert.True(applied);
                Assert.False(go.activeSelf);
            }
            finally
            {
                Input.SetMouseButton(0, false);
                Object.DestroyImmediate(go);
            }
        }
    }
}
