/*
 * Plays an AudioBehaviourLocalAudio set for 5 to 30 s on the timeline at volume 0.6 against a 10 s
 * clip, moving Player.Time and running a frame for each check. The behaviour puts itself under the
 * object tagged "3d". Player state and the project file field are shared between tests, so they
 * are reset in finally.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class LocalAudioPlaybackTests
{
    [Fact]
    public void ALocalAudioClipPlaysOnlyWhileThePlayheadIsInsideItAndLoopsItsFile()
    {
        // a fresh default project, long enough for the times below, whatever a test before loaded
        UiKit.Set(typeof(Vision.MovieDirector.Editor), "__projFile", null);
        Player.CaptureMaxLength = 60;
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(dir);
        File.WriteAllBytes(Path.Combine(dir, "music"), new byte[16]);
        var root = new GameObject("3d root") { tag = "3d" };
        var music = new ResourceContentAudio(new AudioInfo { Duration = TimeSpan.FromSeconds(10).Ticks }, new FileInfo(Path.Combine(dir, "music.meta")))
        {
            // 80000 samples at 8000 Hz makes the clip 10 s long.
            AudioClip = AudioClip.Create("music", 80000, 1, 8000, false)
        };
        var audio = new GameObject("audio").AddComponent<AudioBehaviourLocalAudio>();
        try
        {
            UiKit.Call(audio, "SetReference", music);
            audio.SetClip(new LocalAudioClip { start = 5, end = 30, volume = 0.6f });
            UiKit.Call(audio, "InitAudioBehaviour");
            Assert.Same(root.transform, audio.transform.parent);
            Assert.Equal(0.6f, audio.audioSource.volume);

            Player.isPlaying = true;
            Player.Time.time = 2;
            EngineLoop.RunFrame();
            // Playhead 2 is before the clip's start at 5, so nothing plays.
            Assert.False(audio.audioSource.isPlaying);

            Player.Time.time = 17;
            EngineLoop.RunFrame();
            Assert.True(audio.audioSource.isPlaying);
            // At 17 the clip has run 12 s; the 10 s file loops, so the source is at 12 − 10 = 2 s.
            Assert.Equal(2f, audio.audioSource.time, 1);

            Player.Time.time = 31;
            EngineLoop.RunFrame();
            // 31 is past the clip's end at 30.
            Assert.False(audio.audioSource.isPlaying);

            Player.Time.time = 20;
            EngineLoop.RunFrame();
            Assert.True(audio.audioSource.isPlaying);
            Player.isPlaying = false;
            EngineLoop.RunFrame();
            // Stopping Player silences the sound even inside the clip's span.
            Assert.False(audio.audioSource.isPlaying);
        }
        finally
        {
            Player.isPlaying = false;
            Player.Time.time = 0;
            UiKit.Set(typeof(Vision.MovieDirector.Editor), "__projFile", null);
            UnityEngine.Object.DestroyImmediate(root);
            Directory.Delete(dir, true);
        }
    }
}
