/*
 * VisionEditorLayoutTopmostLow owns a lowestMask button driven through static calls. SetOnMask
 * shows the mask with a callback, a click runs it, and Clear hides the mask. Once the layout
 * object is disabled, clicking the mask no longer runs the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class EditorLayoutMaskTests
{
    [Fact]
    public void TheLowestMaskShowsForACallbackRunsItOnClickAndForgetsItWhenDisabled()
    {
        var go = new GameObject("layout");
        // The object stays inactive while lowestMask is set, so its enable code sees the field.
        go.SetActive(false);
        var layout = go.AddComponent<VisionEditorLayoutTopmostLow>();
        var mask = new GameObject("mask").AddComponent<Button>();
        UiKit.Set(layout, "lowestMask", mask);
        go.SetActive(true);
        EngineLoop.RunFrame();
        // After the first frame the mask is hidden, since no callback is set.
        Assert.False(mask.gameObject.activeSelf);

        int clicks = 0;
        VisionEditorLayoutTopmostLow.SetOnMask(() => clicks++);
        Assert.True(mask.gameObject.activeSelf);
        mask.onClick.Invoke();
        Assert.Equal(1, clicks);

        VisionEditorLayoutTopmostLow.Clear();
        Assert.False(mask.gameObject.activeSelf);
        go.SetActive(false);
        // Clear has run and the layout is disabled, so this click leaves the count at 1.
        mask.onClick.Invoke();
        Assert.Equal(1, clicks);
        Object.Destroy(go);
        Object.Destroy(mask.gameObject);
    }
}
