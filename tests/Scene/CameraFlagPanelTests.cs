/*
 * Builds the camera group panel by hand: flag buttons, preview image, two input fields and two
 * sliders for field of view and angle. It then drives each control and checks that the other one
 * follows. The test expects inputs and slider moves to be clamped, field of view to 20–120 and
 * angle to at least −90. Both controls are expected to show the same value as text with one
 * decimal. The CamerasGroupEditor static state and the camera it creates are torn down in finally.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class CameraFlagPanelTests
{
    [Fact]
    public void TheCameraPanelKeepsFieldOfViewAndAngleInRangeWhicheverControlIsUsed()
    {
        var root = new GameObject("camera panel", typeof(RectTransform));
        root.SetActive(false);
        var panel = root.AddComponent<CamerasGroupEditorBehaviour>();
        var buttons = UiKit.Add<CamerasGroupEditorFlagButtons>("buttons", root);
        buttons.apply = UiKit.Add<Button>("apply", buttons.gameObject);
        buttons.changeToFlash = UiKit.Add<Button>("flash", buttons.gameObject);
        buttons.changeToRoman = UiKit.Add<Button>("roam", buttons.gameObject);
        var preview = UiKit.Add<RawImage>("preview", root);
        // The preview is 160.6 wide, and the panel's RT width is expected as 160, with the
        // fraction dropped.
        preview.rectTransform.sizeDelta = new Vector2(160.6f, 90.4f);
        var fovInput = UiKit.Add<InputField>("fov", root);
        var angleInput = UiKit.Add<InputField>("angle", root);
        var fovSlider = UiKit.Add<Slider>("fovSlider", root);
        fovSlider.minValue = 0; fovSlider.maxValue = 180;
        var angleSlider = UiKit.Add<Slider>("angleSlider", root);
        angleSlider.minValue = -180; angleSlider.maxValue = 180;
        UiKit.Set(panel, "buttons", buttons);
        UiKit.Set(panel, "previewImage", preview);
        UiKit.Set(panel, "no_previewImage", new GameObject("no preview"));
        UiKit.Set(panel, "fovInput", fovInput);
        UiKit.Set(panel, "angleInput", angleInput);
        UiKit.Set(panel, "fovSlider", fovSlider);
        UiKit.Set(panel, "angleSlider", angleSlider);
        UiKit.Set(panel, "container", UiKit.Add<RectTransform>("container", root));
        // The editor singleton is fetched before activation so finally can clear its uiRoot and
        // uiObj fields and destroy its target camera, even if an assertion fails.
        var editor = UiKit.Get(typeof(CamerasGroupEditor), "SingltInstance");
        try
        {
            root.SetActive(true);
            EngineLoop.RunFrame(0.02f);
            Assert.Same(panel, UiKit.Get(typeof(CamerasGroupEditor), "UIRoot"));
            Assert.Equal(160, panel.RT.width);
            Assert.False(buttons.gameObject.activeSelf);

            // An entry of 150 is above the field-of-view range, so it is clamped to 120 on both
            // the slider and the input text.
            fovInput.onEndEdit.Invoke("150");
            Assert.Equal(120f, fovSlider.value);
            Assert.Equal("120.0", fovInput.text);
            // Setting the slider to 10, below the range, is expected to come back as 20 and to
            // update the text.
            fovSlider.value = 10;
            Assert.Equal(20f, fovSlider.value);
            Assert.Equal("20.0", fovInput.text);

            angleInput.onEndEdit.Invoke("-135");
            Assert.Equal(-90f, angleSlider.value);
            Assert.Equal("-90.0", angleInput.text);
            angleSlider.value = 45.5f;
            Assert.Equal("45.5", angleInput.text);

            // Text that does not parse leaves the slider at its last value, 45.5.
            angleInput.text = "abc";
            angleInput.onEndEdit.Invoke("abc");
            Assert.Equal(45.5f, angleSlider.value);
        }
        finally
        {
            var ui = (Component)UiKit.Get(editor, "uiObj");
            if (ui) Object.DestroyImmediate(((Camera)UiKit.Get(ui, "targetCamera")).gameObject);
            UiKit.Set(editor, "uiRoot", null);
            UiKit.Set(editor, "uiObj", null);
            Object.DestroyImmediate(root);
        }
    }
}
