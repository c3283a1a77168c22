/*
 * Checks that EventSystemUtil caches its raycast of the UI under the mouse per frame. Within one
 * frame it returns the same hits even after the mouse moves, and the next frame casts anew.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class EventSystemUtilTests
{
    [Fact]
    public void TheUiUnderTheMouseIsCastOnceAFrameAndTheSameFrameGetsTheSameAnswer()
    {
        var canvas = UiKit.Add<Canvas>("canvas");
        canvas.gameObject.AddComponent<GraphicRaycaster>();
        var system = new GameObject("events").AddComponent<EventSystem>();
        system.gameObject.AddComponent<StandaloneInputModule>();
        var image = UiKit.Add<Image>("button", canvas.gameObject);
        var util = new EventSystemUtil();
        try
        {
            Input.mousePosition = new Vector3(10, 10, 0);
            EngineLoop.RunFrame();
            var hits = util.GetEventSystemCastreuslts(EventSystemUtil.Create());
            Assert.Equal(image.gameObject, Assert.Single(hits).gameObject);
            // UpdatedFrame shows that the cast was made in the current frame.
            Assert.Equal(Time.frameCount, util.UpdatedFrame);

            Input.mousePosition = new Vector3(900, 900, 0);
            // The mouse is now off the image, but no frame has run, so the earlier hit is still
            // returned.
            Assert.Single(util.GetEventSystemCastreuslts(EventSystemUtil.Create()));
            EngineLoop.RunFrame();
            Assert.Empty(util.GetEventSystemCastreuslts(EventSystemUtil.Create()));
            // The list from the first call still holds its hit after the later empty cast.
            Assert.Single(hits);
        }
        finally
        {
            Object.DestroyImmediate(canvas.gameObject);
            Object.DestroyImmediate(system.gameObject);
        }
    }
}
