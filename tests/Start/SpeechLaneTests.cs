using System;
using System.IO;
using UnityEngine;
using Xunit;

public partial class StartTests
{
    // A speech lane of the started editor, made from a result whose file holds no audio: the lane keeps the clip's
    // length; deleted, the lane hides and leaves the timeline and its list of speech to mix; its delete undone, it
    // is back on both.
    [Fact]
    public void ASpeechLaneWithoutItsAudioKeepsItsLengthAndADeleteOfItIsUndone()
    {
        string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".wav");
        File.WriteAllText(file, "no audio");
        try
        {
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "1-3", "hidden, off the timeline", "shown, on the timeline" },
                InOwnDomain<StartProbe>(probe => probe.SpeechLane(file)));
        }
        finally
        {
            File.Delete(file);
        }
    }

    public partial class StartProbe
    {
        public string[] SpeechLane(string file)
        {
            VisionStart.SetUp();
            Frames(90);
            var result = new TTSMixerResult { Content = "你好", localFile = file, Audio = AudioClip.Create("speech", 2 * 8000, 1, 8000, false) };
            UiKit.Call(typeof(Timeline_SubtitleAudio), "CreateAudio", result, 1f);
            Frames(30);
            var lane = UnityEngine.Object.FindObjectOfType<Timeline_SubtitleAudio>();
            var clip = (ClipRange)UiKit.Call(lane, "GetClipAudio");
            seen.Add(clip.start + "-" + clip.end);
            Func<string> state = () => (lane.gameObject.activeSelf ? "shown" : "hidden") + ", "
                + (Array.IndexOf(TimelineGUIManager.GetAllTimeline(), lane) >= 0 && Timeline_SubtitleAudio.listAudios().Contains(lane) ? "on" : "off") + " the timeline";
            lane.GetComponentInChildren<Timeline_SubtitleAudioClip>().Delete();
            Frames(2);
            seen.Add(state());
            Vision.MovieDirector.Editor.Undo();
            Frames(2);
            seen.Add(state());
            return error == null ? seen.ToArray() : new[] { error };
        }
    }
}
