/*
 * Drives two video output components by hand: the frame-rate provider, whose choice depends on
 * which toggle is on and on each entry's userType while nobody is signed in, and the progress
 * window, whose slider and log follow the player position and the time since StartTime. Every
 * created object is destroyed in a finally block, so later tests in the shared collection start
 * without them.
 */
using System;
using RenderHeads.Media.AVProMovieCapture;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Fps = VideoOutputWindowFPSProvider.frameRateToggle;

[Collection("UnityEngine loop")]
public class VideoOutputTests
{
    [Fact]
    public void WithNobodySignedInALockedFrameRateFallsBackToTheFreeDefault()
    {
        Assert.Null(EvravelLoginWindow.SigninedUser);
        var go = new GameObject("fps", typeof(RectTransform));
        go.SetActive(false);
        var provider = go.AddComponent<VideoOutputWindowFPSProvider>();
        var (free, locked, alsoFree) = (UiKit.Add<Toggle>("25", go), UiKit.Add<Toggle>("60", go), UiKit.Add<Toggle>("30", go));
        UiKit.Set(provider, "FPSs", new[]
        {
            new Fps(CaptureBase.FrameRate._25fps) { toggle = free, userType = 0 },
            new Fps((CaptureBase.FrameRate)60) { toggle = locked },
            new Fps((CaptureBase.FrameRate)30) { toggle = alsoFree, userType = 0 },
        });
        try
        {
            free.isOn = false;
            locked.isOn = true;
            // With the 60 entry, which leaves userType unset, switched on, GetFrameRate answers 25
            // rather than 60 and turns the 25 toggle back on, as the next assert checks.
            Assert.Equal(CaptureBase.FrameRate._25fps, provider.GetFrameRate());
            Assert.True(free.isOn);
            free.isOn = locked.isOn = false;
            alsoFree.isOn = true;
            Assert.Equal((CaptureBase.FrameRate)30, provider.GetFrameRate());
        }
        finally { UnityEngine.Object.DestroyImmediate(go); }
    }

    [Fact]
    public void TheProgressWindowShowsThePartRenderedTheTimeTakenAndTheTimeLeft()
    {
        EditorMainKit.PutEditorData();
        EditorMainKit.PrepareProject();
        var window = UiKit.Add<VideoOutputProgressWindow>("progress");
        var slider = UiKit.Add<Slider>("slider", window.gameObject);
        var ok = UiKit.Add<Button>("ok", window.gameObject);
        var log = UiKit.Add<Text>("log", window.gameObject);
        UiKit.Set(window, "progressSlider", slider);
        UiKit.Set(window, "cancelButton", UiKit.Add<Button>("cancel", window.gameObject));
        UiKit.Set(window, "okButton", ok);
        UiKit.Set(window, "logText", log);
        try
        {
            // One frame lets the window take the static instance slot and hide itself before any
            // value is checked.
            EngineLoop.RunFrame(0.02f);
            Assert.Same(window, VideoOutputProgressWindow.instance);
            Assert.False(window.gameObject.activeSelf);
            // Worked numbers: 90.5 s elapsed at 25% gives 90.5 / 0.25 = 362 s in all, so 362 -
            // 90.5 = 271.5 s are left, shown as 4分31秒, while the elapsed 90.5 s shows as 1分30秒.
            UiKit.Set(typeof(VideoOutputProgressWindow), "StartTime", DateTime.Now.AddSeconds(-90.5));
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
        // This check runs after the finally block, so it shows that destroying the window clears
        // the static instance.
        Assert.Null(VideoOutputProgressWindow.instance);
    }
}
