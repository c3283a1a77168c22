/*
 * Two start-up tests, each run in its own domain through a probe that returns its collected
 * strings, or an error message in their place. The first loads two generated wav files onto the
 * timeline at 0 s and 3 s. It drags the later clip one second's worth of pixels through the clip's
 * own drag handlers, then clicks it and drags again through the content editor's centre handle.
 * The second loads one wav whose name holds a '+' and reads back its name and both paths. Each
 * test works in a fresh temp folder that it deletes afterwards.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public partial class StartTests
{
    // In the started editor a clip of the timeline dragged by a second goes a second later; clicked, the content
    // editor's move part over it takes the next drag.
    [Fact]
    public void ATimelineClipDraggedAndItsEditorsMovePartDraggedGoLater()
    {
        // A random folder name keeps repeated runs apart, and the recursive delete in finally
        // removes the wav files even when the assertion fails.
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        try
        {
            // Expected trace: the two start-up lines, both clips two seconds long at 0-2 and 3-5,
            // then clip b at 4-6 after the direct drag and at 5-7 after the handle drag.
            Assert.Equal(new[] { "Editor started", "Runtime Editor Init Finished", "0-2 3-5", "4-6", "5-7" }, InOwnDomain<ClipDragProbe>(probe => probe.Run(dir)));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    // A local audio file whose path holds a '+' goes on the timeline under the file's name, with the user's file
    // (not a copy of it) as its source.
    [Fact]
    public void ALocalAudioFileWithAPlusInItsPathKeepsItsNameAndFileOnTheTimeline()
    {
        string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Path.GetRandomFileName())).FullName;
        try
        {
            string file = Path.Combine(dir, "a+b.wav");
            // The name is expected without its extension, and both the reference and the source
            // must be the exact path written, '+' included.
            Assert.Equal(new[] { "a+b", file, file }, InOwnDomain<StartProbe>(probe => probe.ImportAudio(file)));
        }
        finally
        {
            Directory.Delete(dir, true);
        }
    }

    public partial class StartProbe
    {
        public string[] ImportAudio(string file)
        {
            VisionStart.SetUp();
            Frames(90);
            File.WriteAllBytes(file, AudioFileImportTests.Wav(8000, 16000));
            UiKit.Call(UiKit.Type("AudioSystemUtil"), "LoadFromLocalAudioFileAsync", file);
            // the file loads on another thread
            UiKit.RunUntil(() => Object.FindObjectOfType<AudioBehaviourLocalAudio>());
            var audio = Object.FindObjectOfType<AudioBehaviourLocalAudio>();
            // An error logged during loading, or no audio behaviour after the wait, replaces the
            // three values with one message, so the three-item assertion fails and shows why.
            if (error != null || !audio) return new[] { error ?? "no audio" };
            return new[] { audio.reference.AudioName, audio.reference.ReferenceSoundFile, audio.Source.GetFilePath() };
        }
    }

    public class ClipDragProbe : StartProbe
    {
        public string[] Run(string dir)
        {
            VisionStart.SetUp();
            Frames(90);
            foreach (var (name, at) in new[] { ("a", 0f), ("b", 3f) })
            {
                File.WriteAllBytes(Path.Combine(dir, name + ".wav"), AudioFileImportTests.Wav(8000, 16000));
                // The playhead time set before each load is where that clip begins: a at 0 and b
                // at 3, as the expected 0-2 3-5 shows.
                Player.Time.time = at;
                // Counting first lets the wait end as soon as one more clip exists.
                int loaded = Object.FindObjectsOfType<TimelineContentClip>().Length;
                UiKit.Call(UiKit.Type("AudioSystemUtil"), "LoadFromLocalAudioFileAsync", Path.Combine(dir, name + ".wav"));
                // the file loads on another thread
                UiKit.RunUntil(() => Object.FindObjectsOfType<TimelineContentClip>().Length > loaded);
                Frames(10);
            }
            // Sorted by start, so clips[1] is b.
            var clips = Object.FindObjectsOfType<TimelineContentClip>().OrderBy(c => c.Clip.start).ToArray();
            seen.Add(string.Join(" ", clips.Select(c => c.Clip.start + "-" + c.Clip.end)));
            var second = new PointerEventData(EventSystem.current) { position = new Vector2(300, 40) };
            clips[1].OnBeginDrag(second);
            // One second of timeline in screen pixels is Time2Pixel divided by ScreenPixelScale,
            // so the clip shifts by 1 s: 3-5 becomes 4-6.
            second.position += Vector2.right * Player.Time2Pixel / Player.ScreenPixelScale;
            clips[1].OnDrag(second);
            Frames(1);
            clips[1].OnEndDrag(second);
            Frames(3);
            seen.Add(clips[1].Clip.start + "-" + clips[1].Clip.end);
            clips[1].OnPointerClick();
            Frames(3);
            var gui = ContentEditor.Singleton.gui;
            // The Center handle is the move part, and entering it first lets the press and drag
            // sent to the GUI object move the clip.
            var move = gui.GetComponentsInChildren<ContentEditorGUIHandles>().First(h => h.flag == ContentEditorGUIHandles.ContentEditorGUIHandle.Center);
            ExecuteEvents.Execute(move.gameObject, second, ExecuteEvents.pointerEnterHandler);
            // Back at the same start point before the press, so this drag again spans one second:
            // 4-6 becomes 5-7.
            second.position = new Vector2(300, 40);
            ExecuteEvents.Execute(gui.gameObject, second, ExecuteEvents.pointerDownHandler);
            second.position += Vector2.right * Player.Time2Pixel / Player.ScreenPixelScale;
            ExecuteEvents.Execute(gui.gameObject, second, ExecuteEvents.dragHandler);
            // the button's release ends the drag
            Input.SetMouseButton(0, true);
            Frames(1);
            Input.SetMouseButton(0, false);
            Frames(3);
            seen.Add(clips[1].Clip.start + "-" + clips[1].Clip.end);
            return error == null ? seen.ToArray() : new[] { error };
        }
    }
}
