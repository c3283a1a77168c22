/*
 * Opens an audio property in the properties drawer and presses play. It checks that the drawer's
 * own AudioSource previews the source's clip at the source's volume while the source itself stays
 * silent. Starting timeline playback then stops the preview and brings back the play button.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class PropertiesAudioPreviewTests
{
    [Fact]
    public void ThePropertiesPanelPlaysACopyOfTheSourcesClipShowsProgressAndStopsWhenTheTimelinePlays()
    {
        var source = new GameObject("voice").AddComponent<AudioSource>();
        // Two seconds of audio (2 * 8000 samples at 8000 Hz), so a one-second frame of preview is
        // half the progress bar.
        source.clip = AudioClip.Create("line", 2 * 8000, 1, 8000, false);
        source.volume = 0.3f;
        var drawer = UiKit.Add<GaldaNixDrawer_AudioPlayer>("drawer");
        var play = UiKit.Add<Button>("play", drawer.gameObject);
        var stop = UiKit.Add<Button>("stop", drawer.gameObject);
        var progress = UiKit.Add<Slider>("progress", drawer.gameObject);
        UiKit.Add<Text>("label", drawer.gameObject);
        UiKit.Set(drawer, "play", play);
        UiKit.Set(drawer, "stop", stop);
        UiKit.Set(drawer, "progress", progress);
        drawer.SetProperty(new GaldaNix_AudioClip(source));
        EngineLoop.RunFrame(0.1f);
        Assert.False(stop.gameObject.activeSelf);

        play.onClick.Invoke();
        EngineLoop.RunFrame(1f);
        var preview = drawer.GetComponent<AudioSource>();
        // The preview uses the very clip object of the source, but it plays on the drawer's
        // object.
        Assert.Same(source.clip, preview.clip);
        Assert.Equal(0.3f, preview.volume);
        Assert.False(source.isPlaying);
        Assert.Equal(0.5f, progress.value, 2);
        Assert.False(play.gameObject.activeSelf);
        Assert.True(stop.gameObject.activeSelf);

        Player.isPlaying = true;
        EngineLoop.RunFrame(0.1f);
        Player.isPlaying = false;
        Assert.False(preview.isPlaying);
        Assert.True(play.gameObject.activeSelf);
        Object.Destroy(drawer.gameObject);
        Object.Destroy(source.gameObject);
    }
}
