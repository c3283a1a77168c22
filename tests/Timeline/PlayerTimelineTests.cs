/*
 * Registers a fake Track with the Player through its private RegisterObject, so every Seek,
 * Prepare and QuitPlay call is recorded, and runs it on a temporary project with a capture length
 * of 10. xUnit creates a new instance for each test, so the constructor and Dispose wrap every
 * test. The constructor turns real time off and sets speed 1, so each frame advances time by its
 * delta. Dispose stops the player, unregisters the track and resets the project.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class PlayerTimelineTests : IDisposable
{
    class Track : IPlayableObject
    {
        public List<float> seeks = new List<float>();
        /// <summary>
        /// These counters record how many times Prepare and QuitPlay were called.
        /// </summary>
        public int prepared, quit;
        public void Seek(float time) => seeks.Add(time);
        public void Prepare() => prepared++;
        public void QuitPlay() => quit++;
    }

    readonly Track track = new Track();
    readonly string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());

    public PlayerTimelineTests()
    {
        Directory.CreateDirectory(dir);
        var file = Path.Combine(dir, "project.json");
        File.WriteAllText(file, "{\"Config\":{\"maxCaptureLength\":10}}");
        new FileHandlerMDProject().Generate(file);
        // the editor's start makes the particle manager the player registers with
        EditorMainKit.PrepareProject();
        Player.Setting.RealTime = false;
        Player.ElapseSpeed = 1;
        UiKit.Call(typeof(Player), "RegisterObject", track);
    }

    public void Dispose()
    {
        Player.Stop();
        UiKit.Call(typeof(Player), "UnRegisterObject", track);
        // the next test starts with the editor's default project again
        UiKit.Set(typeof(Vision.MovieDirector.Editor), "__projFile", null);
        Directory.Delete(dir, true);
    }

    [Fact]
    public void PlayingARangeSeeksToItsStartMovesWithTheFramesAndStopsAtItsEnd()
    {
        // Playing the range 1–2 prepares each registered object once and first seeks to the range
        // start, 1.
        Player.Play(1f, 2f);
        Assert.True(Player.isPlaying);
        Assert.Equal(1, track.prepared);
        Assert.Equal(1f, track.seeks[0]);

        // At speed 1, a 0.5 s frame moves time from 1 to 1.5.
        EngineLoop.RunFrame(0.5f);
        Assert.Equal(1.5f, Player.Time.time, 3);
        Assert.True(Player.isPlaying);
        Player.DoubleSpeedPreview();
        // At double speed the next 0.5 s frame adds 1 s, giving 2.5, past the end at 2. The last
        // seek is at 2.5, then the player stops and calls QuitPlay once.
        EngineLoop.RunFrame(0.5f);
        Player.NormalSpeedPreview();
        // the frame at the end time is still shown, then the player stops
        Assert.Equal(2.5f, track.seeks[track.seeks.Count - 1], 3);
        Assert.False(Player.isPlaying);
        Assert.Equal(1, track.quit);
    }

    [Fact]
    public void TheCaptureLengthIsAtLeastFiveSecondsAndBoundsSeekingAndPlaying()
    {
        // A capture length of 2 is raised to 5, and that value, not the project's 10, bounds Seek:
        // 999 gives 5 and -3 gives 0.
        Player.CaptureMaxLength = 2;
        Assert.Equal(5, Player.CaptureMaxLength);
        Player.Seek(999);
        Assert.Equal(5f, Player.Time.time);
        Player.Seek(-3);
        Assert.Equal(0f, Player.Time.time);

        Player.Seek(4.5f);
        Player.Play(() => false);
        // From 4.5, a 1 s frame would reach 5.5. Time stops at the capture length of 5, the last
        // seek is at 5, and the player stops.
        EngineLoop.RunFrame(1f);
        Assert.Equal(5f, Player.Time.time);
        Assert.Equal(5f, track.seeks[track.seeks.Count - 1]);
        Assert.False(Player.isPlaying);
    }
}
