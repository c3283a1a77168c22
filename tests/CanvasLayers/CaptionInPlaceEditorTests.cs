/*
 * Tests the in-place caption editor: Edit copies a caption's text and size into a margin box
 * scaled by CanvasScale, typing more lines grows the caption while keeping its top edge, and the
 * width handle has a floor. A second test checks SealWith, which decides whether a style tag wraps
 * a whole text. The editor's input field is wired by reflection, and the editor stays inactive
 * until Edit shows it.
 */
using TMPro;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class CaptionInPlaceEditorTests
{
    [Fact]
    public void TheEditorCoversTheCaptionWithAMarginAndGrowsItDownwardsAsLinesAreTyped()
    {
        var canvas = new GameObject("canvas", typeof(RectTransform));
        try
        {
            var editor = UiKit.Add<ScreenAreaTextEditor>("editor", canvas);
            // Inactive at first, so the activeSelf assert proves Edit shows it.
            editor.gameObject.SetActive(false);
            var input = UiKit.Add<TMP_InputField>("input", editor.gameObject);
            input.textComponent = UiKit.Add<TextMeshProUGUI>("input text", input.gameObject);
            UiKit.Set(editor, "Input", input);

            var caption = UiKit.Add<TextMeshProUGUI>("caption", canvas);
            caption.fontSize = 20;
            caption.text = "一行";
            var rect = caption.rectTransform;
            // The pivot sits at the bottom centre, so the box takes the same pivot and growth must
            // be offset to hold the top.
            rect.pivot = new Vector2(0.5f, 0);
            rect.sizeDelta = new Vector2(200, 20);
            rect.anchoredPosition = new Vector2(100, 50);

            editor.Edit(caption);
            float scale = editor.CanvasScale;
            var box = (RectTransform)editor.transform;
            Assert.True(editor.gameObject.activeSelf);
            Assert.Equal("一行", input.text);
            Assert.Equal(20 / scale, input.textComponent.fontSize, 3);
            Assert.Equal(rect.pivot, box.pivot);
            // The box is shifted by (−5, 5) and grown by 10 in height, then divided by the canvas
            // scale. At scale 1 it sits at (95, 55) with a size of (200, 30).
            Assert.Equal((new Vector2(100, 50) + new Vector2(-5, 5)) / scale, box.anchoredPosition);
            Assert.Equal((new Vector2(200, 20) + new Vector2(0, 10)) / scale, box.sizeDelta);

            // Three lines need more than the 20-pixel height. The top edge started at 50 + 20 =
            // 70, so anchoredPosition.y has to drop by whatever height is added.
            UiKit.Call(editor, "TryUpdateTxt", "一行\n两行\n三行");
            Assert.Equal("一行\n两行\n三行", caption.text);
            Assert.Equal(200f, rect.sizeDelta.x);
            Assert.True(rect.sizeDelta.y > 20);
            // the top edge stays where it was
            Assert.Equal(70f, rect.anchoredPosition.y + rect.sizeDelta.y, 3);

            // dragging the width handle keeps at least 10 wide
            editor.RecordSize();
            editor.SetLength(-1000);
            Assert.Equal(10f, box.sizeDelta.x);
        }
        finally { Object.DestroyImmediate(canvas); }
    }

    [Theory]
    [InlineData("<b>粗体</b>", "b", true)]
    [InlineData("<B>粗体</B>", "B", false)]
    [InlineData("", "b", false)]
    [InlineData("粗体", "", true)]
    public void AStyleCountsAsAppliedOnlyWhenItsTagWrapsTheWholeText(string text, string tag, bool wrapped)
    {
        // An upper-case B tag and empty text both count as not wrapped, while an empty tag counts
        // as wrapping plain text.
        Assert.Equal(wrapped, (bool)UiKit.Call(typeof(ScreenAreaTextEditor), "SealWith", text, tag));
    }
}
