/*
 * Builds a subtitle player on a bare object inside a temporary work cache and checks that its
 * caption starts bottom-left with input disabled. It then double-clicks the caption while the
 * playhead is over a line and submits twice: a new text replaces the line's content and reaches
 * the saved file, and an empty text removes the line.
 */
using System.IO;
using TMPro;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class CaptionEditTests
{
    [Fact]
    public void ADoubleClickedCaptionTakesTypedTextAndSubmittingItEmptyRemovesIt()
    {
        EditorMainKit.PrepareProject();
        EditorMainKit.PutEditorData();
        var cache = new TempWorkCache();
        var go = new GameObject("[SRT PLAYER]", typeof(RectTransform));
        try
        {
            // The file is created before the player's Init, and the asserts below read this
            // object's list and path, so the player's edits must land in it.
            var srt = new VisionFileSrt();
            var player = go.AddComponent<SubtitlePlayer>();
            UiKit.Call(player, "Init");
            var caption = player.TMPRo;
            var input = caption.GetComponent<TMP_InputField>();
            Assert.Equal(TextAlignmentOptions.BottomLeft, caption.GetTxtComponent().alignment);
            Assert.False(input.enabled);
            player.TryAddSubtitleAt(1f, "你好");
            // At 1.5 s the playhead is inside the line added at 1 s, so the double-click edits
            // that line.
            player.Seek(1.5f);
            caption.GetTxtComponent().color = new Color(1f, 0.8f, 0f);
            UiKit.Call(caption, "OnDoubleClick");
            Assert.True(input.enabled);
            Assert.True(caption.isFieldEditing);
            Assert.Equal(0.2f, input.caretColor.g, 4);
            Assert.Equal(1f, input.caretColor.b, 4);
            Assert.Equal(0.2f, input.selectionColor.g, 4);
            Assert.Equal(0.65f, input.selectionColor.a, 4);

            input.text = "改好了";
            input.onSubmit.Invoke(input.text);
            Assert.Equal("改好了", Assert.Single(srt.list).content);
            Assert.Contains("改好了", File.ReadAllText(srt.Path));

            input.text = "";
            input.onSubmit.Invoke(input.text);
            Assert.Empty(srt.list);
        }
        finally
        {
            Object.DestroyImmediate(go);
            cache.Dispose();
        }
    }
}
