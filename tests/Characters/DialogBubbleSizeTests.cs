/*
 * Checks how DialogRoleText.SetText sizes a speech bubble. The bubble's width is the text's
 * preferred width, raised to at least 80, plus 20. Its height is the text's height when wrapped at
 * that width, plus 20.
 */
using TMPro;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class DialogBubbleSizeTests
{
    /// <summary>
    /// The text is stretched over the whole bubble, with anchors from 0 to 1 and a zero sizeDelta,
    /// so its rect follows the bubble's size.
    /// </summary>
    static (DialogRoleText bubble, TMP_Text text) Bubble()
    {
        var bubble = new GameObject("bubble", typeof(RectTransform)).AddComponent<DialogRoleText>();
        var text = UiKit.Add<TextMeshProUGUI>("text", bubble.gameObject);
        text.rectTransform.anchorMin = Vector2.zero;
        text.rectTransform.anchorMax = Vector2.one;
        text.rectTransform.sizeDelta = Vector2.zero;
        UiKit.Set(bubble, "txtComponent", text);
        return (bubble, text);
    }

    [Fact]
    public void ARolesBubbleGrowsToItsLineAndWrapsToItsHeightPlusPadding()
    {
        var (bubble, text) = Bubble();
        try
        {
            string line = "这一句台词很长，要让对话气泡比最小宽度更宽才能放下。";
            bubble.SetText(line);
            Assert.Equal(line, text.text);
            Assert.True(text.preferredWidth > 80);
            // A line wider than 80 sets the width directly: preferredWidth + 20.
            Assert.Equal(text.preferredWidth + 20, bubble.Rect.sizeDelta.x, 3);
            Assert.Equal(text.GetPreferredValues(line, text.preferredWidth, 0).y + 20, bubble.Rect.sizeDelta.y, 3);
        }
        finally { Object.DestroyImmediate(bubble.gameObject); }
    }

    [Fact]
    public void AShortLineStillGetsTheEightyUnitMinimumWidth()
    {
        var (bubble, text) = Bubble();
        try
        {
            bubble.SetText("嗯");
            Assert.True(text.preferredWidth < 80);
            // A line narrower than 80 is given the minimum: 80 + 20 = 100.
            Assert.Equal(100f, bubble.Rect.sizeDelta.x);
            // The height is measured with the text wrapped at the minimum width of 80.
            Assert.Equal(text.GetPreferredValues("嗯", 80, 0).y + 20, bubble.Rect.sizeDelta.y, 3);
        }
        finally { Object.DestroyImmediate(bubble.gameObject); }
    }
}
