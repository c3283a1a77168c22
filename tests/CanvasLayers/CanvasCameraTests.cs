/*
 * Checks that a UI camera with a screen-scaled canvas gets an orthographic size covering the whole
 * canvas. The camera object stays inactive until every component and field is in place, so their
 * wake-up code sees them. Eight 0.1 s frames then let the view settle.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class CanvasCameraTests
{
    [Fact]
    public void AUiCameraSeesItsScreenScaledCanvasWholeOnceTheViewIsUp()
    {
        var view = new GameObject("scene rect").AddComponent<SceneMainRectToCamera>();
        var go = new GameObject("ui camera");
        go.SetActive(false);
        try
        {
            var cam = go.AddComponent<Camera>();
            var scaler = UiKit.Add<CanvasScaler>("canvas", go);
            scaler.uiScaleMode = CanvasScaler.ScaleMode.ScaleWithScreenSize;
            UiKit.Set(go.AddComponent<VisionCameraCanvasAutoScaler>(), "cam", cam);
            go.SetActive(true);
            for (int i = 0; i < 8; i++) EngineLoop.RunFrame(0.1f);
            // a 1920x1080 screen scaled to the 800-wide reference: the canvas is 450 high
            Assert.Equal(450f, ((RectTransform)scaler.transform).rect.height, 3);
            // The orthographic size is half the view height: 450 / 2 = 225.
            Assert.Equal(225f, cam.orthographicSize, 3);
        }
        finally { Object.DestroyImmediate(go); Object.DestroyImmediate(view.gameObject); }
    }
}
