/*
 * Builds a minimal subtitle/audio timeline row with a lock toggle. It checks that switching the
 * toggle off blocks the row's input, turns the lock blue and shows the grey mask, and that
 * switching it on reverses this.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Tests in this xUnit collection run one at a time, not in parallel.
/// </summary>
[Collection("UnityEngine loop")]
public class TimelineLockTests
{
    [Fact]
    public void TheLockToggleOfATimelineRowBlocksItsInputAndColoursTheLockAndShowsTheGreyMask()
    {
        var root = new GameObject("tts lane", typeof(RectTransform));
        // The root stays inactive while fields are set, so the components' activation code runs
        // with the wiring already in place.
        root.SetActive(false);
        var row = root.AddComponent<Timeline_SubtitleAudio>();
        var lockImage = UiKit.Add<Image>("Lock", root);
        UiKit.Set(row, "lockGraphic", lockImage);
        var greyMask = UiKit.Add<Image>("grey mask", root);
        UiKit.Set(row, "greyMask", greyMask);
        var toggle = UiKit.Add<Toggle>("lock toggle", root);
        var controller = toggle.gameObject.AddComponent<TimelineInteractableControllerToggle>();
        UiKit.Set(controller, "timeline", row);
        UiKit.Set(controller, "toggle", toggle);
        try
        {
            root.SetActive(true);
            // One frame lets the components start; the toggle begins on, which leaves the row
            // workable.
            EngineLoop.RunFrame(0.02f);
            Assert.True(toggle.isOn);
            Assert.True(controller.Workable);

            toggle.isOn = false;
            var group = row.GetComponent<CanvasGroup>();
            Assert.False(row.Interactable);
            Assert.False(group.blocksRaycasts);
            Assert.Equal(new Color(0f, 0.45f, 0.95f, 1), lockImage.color);
            Assert.True(greyMask.enabled);

            toggle.isOn = true;
            Assert.True(group.interactable);
            Assert.Equal(new Color(0.5882f, 0.5882f, 0.5882f, 1), lockImage.color);
            Assert.False(greyMask.enabled);
        }
        finally
        {
            // Facade.instance is static and outlives the test, so the row's mediator is removed
            // along with the objects.
            TalbevikCor.MVC.Core.Facade.instance.RemoveMediator(row.mediatorName);
            Object.DestroyImmediate(root);
        }
    }
}
