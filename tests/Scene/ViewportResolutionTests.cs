/*
 * Builds a viewport inside a panel with a resolution dropdown and an info label, activates it and
 * checks the size of the main camera's target texture. The render size follows the viewport's
 * pixel size, with a lower limit, unless a size is picked from the dropdown, and a picked size
 * only applies once no key is held. The routine that waits for a 2D camera is killed after
 * activation, and the static renderSize is restored in finally.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class ViewportResolutionTests
{
    // The 2D view the viewport starts waits for the scene's 2D camera, which this test has none of.
    static int StopWaitingFor2DCamera()
    {
        // Reads the helper's static instance and its table of running routines, then picks the
        // waiting routine by the name of its iterator type.
        var helper = (TalbevikCor.Unity.CoroutineHelper)UiKit.Get(typeof(TalbevikCor.Unity.CoroutineHelper), "s_Instance");
        var running = (IDictionary)UiKit.Get(helper, "m_Running");
        var waiting = running.Keys.Cast<IEnumerator>().Where(r => r.GetType().Name.Contains("initComponentWhileWaited")).ToArray();
        foreach (var routine in waiting)
            TalbevikCor.Unity.CoroutineHelper.Kill(routine);
        // The count is returned so the test can assert that exactly one such routine was running.
        return waiting.Length;
    }

    [Fact]
    public void TheViewportRendersAtItsOwnSizeWithinTheProjectAspectOrAtAChosenSizeOnceNoKeyIsHeld()
    {
        var keptSize = UiKit.Get(typeof(SceneMainRectToCamera), "renderSize");
        var cam = new GameObject("Main Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        var panel = new GameObject("viewport panel", typeof(RectTransform));
        var go = new GameObject("viewport", typeof(RectTransform));
        go.transform.SetParent(panel.transform, false);
        go.SetActive(false);
        var rect = (RectTransform)go.transform;
        // The size is multiplied by the pixel scale so the viewport measures 1600 by 900 actual
        // pixels.
        rect.sizeDelta = new Vector2(1600, 900) * Player.ScreenPixelScale;
        go.AddComponent<RawImage>();
        var view = go.AddComponent<VisionEditorCameraView>();
        var options = UiKit.Add<Dropdown>("resolution", panel);
        var info = UiKit.Add<Text>("info", panel);
        UiKit.Set(view, "resolutionOptions", options);
        UiKit.Set(view, "currentRenderedInfomation", info);
        try
        {
            go.SetActive(true);
            FrameKit.Frames();
            Assert.Equal(1, StopWaitingFor2DCamera());
            Assert.Equal((1600, 900), (cam.targetTexture.width, cam.targetTexture.height));
            // The viewport's RawImage shows the same texture the camera renders into.
            Assert.Same(cam.targetTexture, go.GetComponent<RawImage>().texture);
            Assert.Equal("CRR: 1600 × 900", info.text);
            Assert.Equal(new Vector2(1600, 900), SceneMainRectToCamera.ScreenSize);

            // a tiny viewport still renders 20 steps of 16:9
            rect.sizeDelta = new Vector2(100, 40);
            view.SetDirty();
            FrameKit.Frames();
            Assert.Equal((320, 180), (cam.targetTexture.width, cam.targetTexture.height));

            // a chosen size waits while a key is held
            Input.SetKey(KeyCode.LeftShift, true);
            // Option index 5 is the size asserted further down.
            options.value = 5;
            FrameKit.Frames();
            // While Shift is held the width stays at 320.
            Assert.Equal(320, cam.targetTexture.width);
            Input.SetKey(KeyCode.LeftShift, false);
            FrameKit.Frames();
            Assert.Equal((3840, 2160), (cam.targetTexture.width, cam.targetTexture.height));
        }
        finally
        {
            // Shift is released here as well, in case an assert failed while it was held.
            Input.SetKey(KeyCode.LeftShift, false);
            UiKit.Set(typeof(SceneMainRectToCamera), "renderSize", keptSize);
            Object.DestroyImmediate(panel);
            Object.DestroyImmediate(cam.gameObject);
        }
    }
}
