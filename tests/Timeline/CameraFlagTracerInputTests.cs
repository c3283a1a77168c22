/*
 * Checks that the tracer input passes the mouse button and scroll wheel through only while the
 * pointer is over the main graphic. With the button held and the wheel at 0.5, it reads false and
 * 0 until the pointer enters main, then true and 0.5, and false again after the pointer leaves.
 * The frame graphic gets no events here.
 */
using UnityEngine;
using Xunit;

public class CameraFlagTracerInputTests
{
    [Fact]
    public void MouseInputReachesTheViewOnlyWhileThePointerIsOverTheMainGraphic()
    {
        var frame = UiKit.Add<DragableGraphic>("frame");
        var main = UiKit.Add<DragableGraphic>("main");
        IViewControllerInput input = new Timeline_CameraFlagTracerInput(frame, main);
        try
        {
            Input.SetMouseButton(0, true);
            Input.SetAxis("Mouse ScrollWheel", 0.5f);
            // The frame makes the button and axis set above count as this frame's input.
            EngineLoop.RunFrame();
            Assert.False(input.Get(0));
            Assert.False(input.GetDown(0));
            Assert.Equal(0f, input.GetMouseWheel());

            main.OnPointerEnter(UiKit.Pointer());
            Assert.True(input.Get(0));
            // GetDown also turns true on entering, within the same frame.
            Assert.True(input.GetDown(0));
            Assert.Equal(0.5f, input.GetMouseWheel());
            main.OnPointerExit(UiKit.Pointer());
            Assert.False(input.Get(0));
        }
        finally
        {
            // Resets the shared input so later tests start with nothing pressed.
            Input.SetMouseButton(0, false);
            Input.SetAxis("Mouse ScrollWheel", 0f);
            Object.DestroyImmediate(frame.gameObject);
            Object.DestroyImmediate(main.gameObject);
        }
    }
}
