/*
 * Tests that CameraEditorTimelinePreview hides its window on the first frame. It must be inactive
 * with alpha 0 and with neither raycasts nor interaction, and the hide button's click must do the
 * same to a window shown again by hand.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class CameraEditorTimelinePreviewTests
{
    [Fact]
    public void ThePreviewStartsHiddenAndItsHideButtonHidesItAgain()
    {
        var window = UiKit.Add<CanvasGroup>("preview");
        var preview = window.gameObject.AddComponent<CameraEditorTimelinePreview>();
        var hide = UiKit.Add<Button>("hide", window.gameObject);
        UiKit.Set(preview, "hideWindowButton", hide);
        EngineLoop.RunFrame();

        Assert.False(window.gameObject.activeSelf);
        Assert.Equal(0f, window.alpha);
        Assert.False(window.blocksRaycasts || window.interactable);

        window.alpha = 1;
        window.gameObject.SetActive(true);
        hide.onClick.Invoke();
        Assert.False(window.gameObject.activeSelf);
        Assert.Equal(0f, window.alpha);
        Object.DestroyImmediate(window.gameObject);
    }
}
