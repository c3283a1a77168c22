using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class VisionTipsTextTests
{
    [Fact]
    public void ATipIsPlacedAfterTwoFramesRefusesAnotherWhileShownAndHidesWhenItsTimeIsUp()
    {
        var go = new GameObject("tips", typeof(RectTransform));
        var group = go.AddComponent<CanvasGroup>();
        var text = go.AddComponent<Text>();
        var tips = go.AddComponent<VisionTipsText>();
        // The two texts are wired in the prefab; here both are the same component.
        foreach (var field in new[] { "sizeFilterText", "displayText" })
            typeof(VisionTipsText).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(tips, text);
        ((RectTransform)go.transform).sizeDelta = new Vector2(100, 20);
        EngineLoop.RunFrame(0.02f);

        float shownAt = Time.time;
        Assert.True(VisionTipsText.ShowTip("saved", 1f, 0.25f, new Vector2(10, 10), VisionTipsText.Pointer.topleft));
        Assert.Equal("saved", text.text);
        Assert.False(VisionTipsText.ShowTip("again"));

        EngineLoop.RunFrame(0.02f);
        EngineLoop.RunFrame(0.02f);
        Assert.Equal(1f, group.alpha);
        Assert.Equal(new Vector2(60, -20), ((RectTransform)go.transform).anchoredPosition);

        Assert.True(EngineLoop.RunUntil(() => group.alpha == 0f, 200, 0.05f));
        Assert.True(Time.time - shownAt >= 1f);
        Object.Destroy(go);
        EngineLoop.RunFrame(0.02f);
    }
}
