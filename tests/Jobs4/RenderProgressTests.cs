using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Jobs4
{
    [Collection("UnityEngine loop")]
    public class RenderProgressTests
    {
        [Fact]
        public void TheProgressWindowShowsThePartRenderedTheTimeTakenAndTheTimeLeft()
        {
            Jobs2Kit.PutEditorData();
            Jobs2Kit.PrepareProject();
            var window = UiKit.Add<VideoOutputProgressWindow>("progress");
            var slider = UiKit.Add<Slider>("slider", window.gameObject);
            var cancel = UiKit.Add<Button>("cancel", window.gameObject);
            var ok = UiKit.Add<Button>("ok", window.gameObject);
            var log = UiKit.Add<Text>("log", window.gameObject);
            UiKit.Set(window, "progressSlider", slider);
            UiKit.Set(window, "cancelButton", cancel);
            UiKit.Set(window, "okButton", ok);
            UiKit.Set(window, "logText", log);
            var startTime = typeof(VideoOutputProgressWindow).GetProperty("StartTime");
            try
            {
                EngineLoop.RunFrame(0.02f);
                Assert.Same(window, VideoOutputProgressWindow.instance);
                Assert.False(window.gameObject.activeSelf);

                startTime.SetValue(null, DateTime.Now.AddSeconds(-90.5));
                Player.Seek(Player.CaptureMaxLength * 0.25f);
                window.UpdateValue();
                Assert.Equal(0.25f, slider.value, 3);
                Assert.Equal("视频渲染中, 请稍候 (25.0%) 耗时1分30秒,预计剩余:<color=red>4分31秒</color>", log.text);

                // 还没有进度: 剩余时间无从估计
                Player.Seek(0);
                window.UpdateValue();
                Assert.EndsWith("预计剩余:<color=red>--:--</color>", log.text);

                window.UpdateProgress(1.4f);
                Assert.Equal(1f, slider.value);
                window.UpdateState(true);
                Assert.False(cancel.gameObject.activeSelf);
                Assert.True(ok.gameObject.activeSelf);
                bool? finished = null;
                window.onFinished = v => finished = v;
                ok.onClick.Invoke();
                Assert.True(finished);
            }
            finally
            {
                Player.Seek(0);
                UnityEngine.Object.DestroyImmediate(window.gameObject);
            }
            Assert.Null(VideoOutputProgressWindow.instance);
        }
    }
}
