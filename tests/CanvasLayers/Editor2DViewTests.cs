/*
 * Tests the 2D editor view: it is created as a stretched child of a viewport, picks up the scene's
 * 2D camera, renders that camera into a transparent texture sized to the view, and suspends
 * clearing while a video renders. A VideoOutputWindow is swapped into its static singleton for the
 * test and restored in finally.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[Collection("UnityEngine loop")]
public class Editor2DViewTests
{
    [Fact]
    public void The2DLayerFindsTheScenes2DCameraAndRendersItTransparentOverTheViewportExceptWhileAVideoRenders()
    {
        var videoGo = new GameObject("video output");
        // The window is inactive so its own start-up does not run, and only its events and
        // singleton slot are used.
        videoGo.SetActive(false);
        var video = videoGo.AddComponent<VideoOutputWindow>();
        var keptVideo = UiKit.Get(typeof(VideoOutputWindow), "singleton");
        UiKit.Set(typeof(VideoOutputWindow), "singleton", video);
        var camGo = new GameObject("2d camera");
        var cam2d = camGo.AddComponent<Camera>();
        // The camera carries SceneCameraPropertiesSyncor, which is what the view must locate over
        // the next frames.
        camGo.AddComponent<SceneCameraPropertiesSyncor>();
        var viewport = new GameObject("viewport", typeof(RectTransform));
        try
        {
            // InitAsContainer is static and returns the view it builds under the viewport,
            // anchored from (0, 0) to (1, 1).
            var view = (VisionEditorRoot2DView)UiKit.Call(typeof(VisionEditorRoot2DView), "InitAsContainer", viewport.transform);
            var rect = (RectTransform)view.transform;
            Assert.Same(viewport.transform, rect.parent);
            Assert.Equal((Vector2.zero, Vector2.one), (rect.anchorMin, rect.anchorMax));
            // Three frames give the view time to find the camera, after which the camera renders
            // to display 2.
            FrameKit.Frames(3);
            Assert.Equal(2, cam2d.targetDisplay);

            // UpdateViewRect gives the camera a 640×360 target texture, which the view's RawImage
            // then shows.
            UiKit.Call(view, "UpdateViewRect", 640, 360);
            Assert.Equal((640, 360), (cam2d.targetTexture.width, cam2d.targetTexture.height));
            Assert.Same(cam2d.targetTexture, view.GetComponent<RawImage>().texture);
            // A solid clear colour with zero alpha keeps the 2D layer see-through over what lies
            // beneath.
            Assert.Equal(CameraClearFlags.SolidColor, cam2d.clearFlags);
            Assert.Equal(0f, cam2d.backgroundColor.a);

            // While a video renders the camera clears nothing, and afterwards it returns to the
            // solid clear.
            video.beforeVideoRendering.Invoke();
            Assert.Equal(CameraClearFlags.Nothing, cam2d.clearFlags);
            video.afterVideoRendering.Invoke();
            Assert.Equal(CameraClearFlags.SolidColor, cam2d.clearFlags);
        }
        finally
        {
            UiKit.Set(typeof(VideoOutputWindow), "singleton", keptVideo);
            Object.DestroyImmediate(viewport);
            Object.DestroyImmediate(camGo);
            Object.DestroyImmediate(videoGo);
        }
    }
}
