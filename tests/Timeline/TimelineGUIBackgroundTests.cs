/*
 * Checks the colour TimelineGUIBackground gives its Image. Selected gives one colour, and clearing
 * Interactable makes the status NotInteractable even while the background is still selected.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class TimelineGUIBackgroundTests
{
    [Fact]
    public void TheBackgroundTakesTheSelectedColourAndNotInteractableWinsOverSelected()
    {
        var track = UiKit.Add<TimelineGUIBackground>("track");
        var image = UiKit.Add<Image>("background", track.gameObject);
        UiKit.Set(track, "background", image);

        track.Selected = true;
        EngineLoop.RunFrame(0.02f);
        Assert.Equal(TimelineStatus.Selected, track.Status);
        Assert.Equal(new Color(0.949f, 0.949f, 0.949f, 1), image.color);

        track.Interactable = false;
        // SetDirty applies the change without a frame being run, so the status and colour can be
        // checked at once.
        track.SetDirty();
        Assert.Equal(TimelineStatus.NotInteractable, track.Status);
        Assert.Equal(new Color(0.9372f, 0.9411f, 0.949f, 1), image.color);
        Object.Destroy(track.gameObject);
    }
}
