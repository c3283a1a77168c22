/*
 * Checks caption timing on a subtitle player. Captions added at 0, 2 and 4 seconds each get a
 * default length of 1.2 seconds. Stretching the first caption's end through a private method
 * pushes every later caption back by the same amount, here 1.3 seconds.
 */
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class SubtitleRetimeTests
{
    [Fact]
    public void ANewCaptionLasts1_2SecondsAndLengtheningOneShiftsTheLaterCaptions()
    {
        EditorMainKit.PrepareProject();
        var work = new TempWorkCache();
        var go = new GameObject("[SRT PLAYER]", typeof(RectTransform));
        try
        {
            var srt = new VisionFileSrt();
            var player = go.AddComponent<SubtitlePlayer>();
            var a = player.TryAddSubtitleAt(0f, "first");
            var b = player.TryAddSubtitleAt(2f, "second");
            var c = player.TryAddSubtitleAt(4f, "third");
            Assert.Equal(1.2f, a.end, 3);
            // Adding a caption also moves the shared player clock, which reads 4.01 after the add
            // at 4.
            Assert.Equal(4.01f, Player.Time.time, 3);
            // The captions show up in the list of srt, which was created before the player, so the
            // player writes into state that srt reads.
            Assert.Equal(3, srt.list.Count);

            // The end moves from 1.2 to 2.5, a shift of 1.3: b moves from 2 to 3.3 and keeps its
            // 1.2 length (3.3 to 4.5), and c moves from 4 to 5.3.
            UiKit.Call(typeof(SubtitlePlayer), "SetNewEndFor", a, 2.5f);
            Assert.Equal(2.5f, a.end, 3);
            Assert.Equal(3.3f, b.start, 3);
            Assert.Equal(4.5f, b.end, 3);
            Assert.Equal(5.3f, c.start, 3);
        }
        finally
        {
            UnityEngine.Object.DestroyImmediate(go);
            work.Dispose();
        }
    }
}
