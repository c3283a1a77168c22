/*
 * Checks two panels that hide themselves. VisionProgressBar hides as soon as it is activated.
 * UpdateDetails brings it back with progress capped at 1 and with a cancel button when
 * Interactable is set, and that button raises the static CancelClicked and disables itself. The
 * music volume bar hides after starting, begins at 0.5 with no project, and briefly shows the
 * volume as a whole percent after each move.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class ProgressAndVolumeTests
{
    [Fact]
    public void TheProgressPanelShowsClampedProgressAndItsCancelButtonRaisesTheFlag()
    {
        var go = new GameObject("progress", typeof(RectTransform));
        go.SetActive(false);
        var bar = go.AddComponent<VisionProgressBar>();
        var cancel = UiKit.Add<Button>("cancel", go);
        var slider = UiKit.Add<Slider>("slider", go);
        var title = UiKit.Add<Text>("title", go);
        UiKit.Set(bar, "cancel", cancel);
        UiKit.Set(bar, "progress", slider);
        UiKit.Set(bar, "title", title);
        UiKit.Set(bar, "message", UiKit.Add<Text>("message", go));
        go.SetActive(true);
        // No frame has run, so the panel hid itself during activation.
        Assert.False(go.activeSelf);

        VisionProgressBar.Interactable = true;
        bar.UpdateDetails("Exporting", "frame 10", 1.7f, true);
        Assert.True(go.activeSelf && cancel.gameObject.activeSelf);
        // A progress of 1.7 ends up as 1.
        Assert.Equal(1f, slider.value);
        Assert.Equal("Exporting", title.text);
        Assert.False(VisionProgressBar.CancelClicked);

        cancel.onClick.Invoke();
        Assert.True(VisionProgressBar.CancelClicked);
        Assert.False(cancel.interactable);
        Object.Destroy(go);
        // CancelClicked is static, so it is cleared for later tests.
        VisionProgressBar.CancelClicked = false;
    }

    [Fact]
    public void TheMusicVolumeStartsAtHalfWithoutAProjectAndMovingItShowsThePercentForAWhile()
    {
        var go = new GameObject("volume", typeof(RectTransform));
        go.SetActive(false);
        var volume = go.AddComponent<backgroundMusicFloatingBarVolume>();
        var slider = UiKit.Add<Slider>("slider", go);
        // The label sits inside its own box, and that box is what gets shown and hidden.
        var label = UiKit.Add<Text>("label", new GameObject("label box", typeof(RectTransform)));
        label.transform.parent.SetParent(go.transform);
        UiKit.Set(volume, "volumeTextField", label);
        go.SetActive(true);
        EngineLoop.RunFrame();
        // it hides itself once started, until the music bar opens it
        Assert.False(go.activeSelf);
        Assert.Equal(0.5f, slider.value);

        volume.gameObject.SetActive(true);
        slider.value = 0.379f;
        // 0.379 shows as 37, because the percent is truncated, not rounded.
        Assert.Equal("37", label.text);
        Assert.True(label.transform.parent.gameObject.activeSelf);
        EngineLoop.RunFrame(2f);
        EngineLoop.RunFrame(0.1f);
        // After 2.1 s of frames, the label box has hidden again.
        Assert.False(label.transform.parent.gameObject.activeSelf);
        Object.Destroy(go);
    }
}
