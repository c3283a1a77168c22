/*
 * Checks that FloatingPanelSizeDriver sets the panel's width from the widths of its active content
 * buttons, with a floor of 120 and 18 added on top, while the height stays as set.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("UnityEngine loop")]
public class FloatingPanelSizeTests
{
    [Fact]
    public void TheFloatingPanelIsAsWideAsItsShownButtonsAndNeverNarrowerThan120()
    {
        var panel = UiKit.Add<FloatingPanelSizeDriver>("quick options");
        panel.gameObject.SetActive(false);
        ((RectTransform)panel.transform).sizeDelta = new Vector2(10, 40);
        var buttons = new List<FloatingPanelContent>();
        foreach (var w in new[] { 60f, 50f, 40f })
        {
            var b = UiKit.Add<FloatingPanelContent>("button" + w, panel.gameObject);
            b.Rect.sizeDelta = new Vector2(w, 30);
            buttons.Add(b);
        }
        UiKit.Set(panel, "contents", buttons);
        panel.gameObject.SetActive(true);
        // 60 + 50 + 40 = 150, plus 18 gives 168, and the height of 40 is kept.
        Assert.Equal(new Vector2(150 + 18, 40), ((RectTransform)panel.transform).sizeDelta);

        buttons[0].gameObject.SetActive(false);
        panel.SetDirty();
        // Hiding the 60-wide button leaves 90, which is below the floor, so the width is 120 + 18
        // = 138; SetDirty is what makes the panel measure again.
        Assert.Equal(120f + 18, ((RectTransform)panel.transform).sizeDelta.x);
        Object.Destroy(panel.gameObject);
    }
}
