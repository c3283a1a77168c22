/*
 * Builds a ResourceContentAudio from a WAV written to a temporary folder plus an empty ".meta"
 * file beside it, and checks what it reports and how a ResourcesPanelAudioClip row shows it. The
 * entry's name and file path come from the meta file's path, its size from the WAV file, and its
 * length from the AudioInfo ticks. The temporary folder is deleted in finally.
 */
using System;
using System.Collections;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class AudioResourceTests
{
    [Fact]
    public void AnAudioEntryReadFromItsMetaFileNamesTheSoundAndLoadsItsClip()
    {
        var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        try
        {
            var wav = Path.Combine(dir, "rain.wav");
            File.WriteAllBytes(wav, AudioFileImportTests.Wav(8000, 12000));
            File.WriteAllText(wav + ".meta", "{}");
            var entry = new ResourceContentAudio(new AudioInfo { Duration = TimeSpan.FromSeconds(1.5).Ticks }, new FileInfo(wav + ".meta"));
            Assert.Equal("rain", entry.Name);
            Assert.Equal(wav, entry.GetFilePath());
            Assert.Equal(new FileInfo(wav).Length, entry.Size);
            Assert.Equal(TimeSpan.FromSeconds(1.5), entry.Length);

            entry.audioType = AudioType.WAV;
            // PrepareAudio is a coroutine, so it is pushed to CoroutineHelper and the test waits
            // until AudioClip is set; the loaded clip must come out at the same 1.5 s the
            // AudioInfo states.
            TalbevikCor.Unity.CoroutineHelper.PushCoroutine((IEnumerator)UiKit.Call(entry, "PrepareAudio"));
            UiKit.RunUntil(() => entry.AudioClip);
            Assert.Equal(1.5f, entry.AudioClip.length, 3);
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    [Fact]
    public void AnAudioRowShowsLengthAndSizeAndItsPlayAndPauseButtonsSwap()
    {
        var dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        var root = new GameObject("audio row", typeof(RectTransform));
        try
        {
            var wav = Path.Combine(dir, "rain.wav");
            File.WriteAllBytes(wav, AudioFileImportTests.Wav(8000, 12000));
            File.WriteAllText(wav + ".meta", "{}");
            var entry = new ResourceContentAudio(new AudioInfo { Duration = TimeSpan.FromSeconds(1.5).Ticks }, new FileInfo(wav + ".meta"));

            // The root is inactive while the row's components and fields are added, so the row's
            // Awake and OnEnable run only once it is activated, with every field already set.
            root.SetActive(false);
            var row = root.AddComponent<ResourcesPanelAudioClip>();
            var name = UiKit.Add<UnityEngine.UI.Text>("name", root);
            var info = UiKit.Add<UnityEngine.UI.Text>("info", root);
            var play = UiKit.Add<UnityEngine.UI.Button>("play", root);
            var pause = UiKit.Add<UnityEngine.UI.Button>("pause", root);
            var source = root.AddComponent<AudioSource>();
            source.clip = AudioClip.Create("rain", 12000, 1, 8000, false);
            var detail = UiKit.Add<alt_Image>("detail", root);
            UiKit.Set(detail, "target", new GameObject("alt"));
            foreach (var (field, value) in new (string, object)[] { ("NameText", name), ("InfoText", info), ("Play", play), ("Pause", pause),
                ("AddToScene", UiKit.Add<UnityEngine.UI.Button>("add", root)), ("source", source), ("detail", detail), ("anim", root.AddComponent<Animator>()) })
                UiKit.Set(row, field, value);
            root.SetActive(true);
            EngineLoop.RunFrame(0.02f);

            UiKit.Call(row, "SetAudioInfo", entry);
            Assert.Equal("rain", name.text);
            // The length shows as hours:minutes:seconds.milliseconds, followed by the file size in
            // Kb to two decimals.
            Assert.Equal("00:00:01.500 | 23.48 Kb", info.text);
            // Until playing, only the play button is shown.
            Assert.True(play.gameObject.activeSelf);
            Assert.False(pause.gameObject.activeSelf);

            play.onClick.Invoke();
            // Playback may not begin in the same frame, so the test waits for isPlaying; the
            // entry's clip then replaces the one put on the source.
            UiKit.RunUntil(() => source.isPlaying);
            Assert.Same(entry.AudioClip, source.clip);
            Assert.False(play.gameObject.activeSelf);
            Assert.True(pause.gameObject.activeSelf);
            pause.onClick.Invoke();
            Assert.False(source.isPlaying);
            Assert.True(play.gameObject.activeSelf);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(root);
            Directory.Delete(dir, true);
        }
    }
}
