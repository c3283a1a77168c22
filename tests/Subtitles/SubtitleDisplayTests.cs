/*
 * Checks that seeking puts the caption under the playhead into the player's input field and clears
 * it over a gap. Text submitted over a gap becomes a new caption running from the playhead to one
 * second later, numbered after the existing one and written to the file.
 */
using System.IO;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class SubtitleDisplayTests
{
    [Fact]
    public void TheCaptionUnderThePlayheadIsShownAndTextSubmittedOnAGapBecomesAOneSecondCaption()
    {
        EditorMainKit.PrepareProject();
        EditorMainKit.PutEditorData();
        var work = new TempWorkCache();
        var go = new GameObject("[SRT PLAYER]", typeof(RectTransform));
        try
        {
            var srt = new VisionFileSrt();
            var player = go.AddComponent<SubtitlePlayer>();
            UiKit.Call(player, "Init");
            var input = player.TMPRo.GetComponent<TMPro.TMP_InputField>();
            player.TryAddSubtitleAt(1f, "你好");

            player.Seek(1.5f);
            Assert.Equal("你好", input.text);
            player.Seek(3f);
            Assert.Equal("", input.text);

            // The playhead at 4 s is past the line added at 1 s, so the submission appends a
            // second line, 4-5, with index 2.
            Player.Seek(4f);
            input.text = "再见";
            input.onSubmit.Invoke(input.text);
            Assert.Equal(2, srt.list.Count);
            var added = srt.list[1];
            Assert.Equal(4f, added.start, 3);
            Assert.Equal(5f, added.end, 3);
            Assert.Equal(2, added.index);
            Assert.Contains("再见", File.ReadAllText(srt.Path));
        }
        finally
        {
            Object.DestroyImmediate(go);
            work.Dispose();
        }
    }
}
