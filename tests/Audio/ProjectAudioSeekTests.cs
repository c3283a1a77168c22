/*
 * Registers one audio lane with the editor's audio player and seeks the shared Player clock
 * before, inside and past the lane, with playback on and off. Player.isPlaying and Player.Time are
 * static, so the finally block puts them back and unregisters the lane.
 */
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class ProjectAudioSeekTests
{
    // What a timeline audio lane hands the player: its loaded clip and where it sits on the timeline.
    sealed class Lane : IVisionAudioSource
    {
        public AudioClip audio { get; set; }
        public AudioContentClip audioContent { get; set; }
    }

    [Fact]
    public void PlayingFromTheMiddleStartsTheLaneAtItsOffsetWrappedToTheClipAndStopsItPastItsEnd()
    {
        // A 4-second mono clip (4 * 8000 samples at 8000 Hz) lies on the timeline from 2 s to 20
        // s, a span longer than the clip, so the offset must wrap.
        var lane = new Lane
        {
            audio = AudioClip.Create("voice", 4 * 8000, 1, 8000, false),
            audioContent = new AudioContentClip { start = 2, end = 20 },
        };
        EditorMainKit.PrepareProject();
        var source = VisionAudioPlayer.Register(lane);
        var player = VisionInstanceManager.EditorInstance.Get<VisionAudioPlayer>(false);
        try
        {
            player.Prepare();
            var unity = source.GetComponent<AudioSource>();
            Assert.False(unity.playOnAwake);
            Player.isPlaying = true;

            Player.Time.time = 1;
            player.Seek(1);
            // At 1 s the timeline is still before the lane's start of 2, so the source stays
            // silent.
            Assert.False(unity.isPlaying);

            // 12 s into the timeline is 10 s into the lane: 10 % 4 = 2 s into the clip
            Player.Time.time = 12;
            player.Seek(12);
            Assert.True(unity.isPlaying);
            Assert.Equal(2f, unity.time, 3);

            Player.Time.time = 21;
            player.Seek(21);
            // 21 is past the lane's end of 20, so the playing source stops.
            Assert.False(unity.isPlaying);

            // 不在播放时只有 Seek 无声
            Player.isPlaying = false;
            Player.Time.time = 12;
            player.Seek(12);
            Assert.False(unity.isPlaying);
        }
        finally
        {
            Player.isPlaying = false;
            Player.Time.time = 0;
            VisionAudioPlayer.UnRegister(lane);
            Object.DestroyImmediate(source.gameObject);
        }
    }
}
