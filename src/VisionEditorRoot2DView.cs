/*
 * Shows a scene camera's output as a full-size layer beside the editor viewport. InitAsContainer
 * creates a stretched "[2D View]" child and starts a coroutine that waits for a
 * SceneCameraPropertiesSyncor. The coroutine then binds that object's camera and hooks the video
 * output window's before and after rendering events. UpdateViewRect, called by the camera view,
 * gives that camera a new temporary texture of the matching size.
 */
using TalbevikCor.Unity;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("_Hide_/编辑器2D采集组件")]
public class VisionEditorRoot2DView : MonoBehaviour
{
    Camera targetCamera;
    SceneCameraPropertiesSyncor targetComponent;

    private void InitAsComponent(SceneCameraPropertiesSyncor uniqueComponent, Camera cam)
    {
        targetCamera = cam;
        targetComponent = uniqueComponent;
        VideoOutputWindow.singleton.beforeVideoRendering.AddListener(SetTargetCameraRenderingMode);
        VideoOutputWindow.singleton.afterVideoRendering.AddListener(SetTargetCameraEditViewMode);

        displayer = VisionHelper.RawComponent<RawImage>(this);
        // Keeps the overlay from catching pointer events meant for UI beneath it.
        displayer.raycastTarget = false;
    }

    RawImage displayer;

    internal void UpdateViewRect(int width, int height)
    {
        // Skips resizes that arrive before the coroutine has bound the scene camera.
        if (!targetComponent) return;
        targetComponent.UpdateViewRect(width, height);

        /* 这里需要重新为2D也供应一份画布 */
        var tempRt = VisionEditorCameraView.CreateTempCameraRenderTexture(width, height);
        targetCamera.targetTexture = tempRt;
        // Restores edit-view settings so the new texture is cleared to transparent.
        SetTargetCameraEditViewMode();
        displayer.texture = tempRt;
    }

    private void SetTargetCameraEditViewMode()
    {
        targetCamera.forceIntoRenderTexture = true;
        targetCamera.clearFlags = CameraClearFlags.SolidColor;
        // Transparent black, so only drawn 2D content covers the main view.
        targetCamera.backgroundColor = new Color(0f, 0f, 0f, 0f);
    }

    private void SetTargetCameraRenderingMode()
    {
        // During video rendering the camera stops clearing, so earlier texture contents remain
        // under its output.
        targetCamera.clearFlags = CameraClearFlags.Nothing;
    }

    internal static VisionEditorRoot2DView InitAsContainer(Transform container)
    {
        GameObject container2DView = new GameObject("[2D View]");
        container2DView.transform.SetParent(container);
        var rect = container2DView.gameObject.AddComponent<RectTransform>();
        rect.localRotation = Quaternion.identity;
        rect.localScale = Vector3.one;
        rect.anchorMin = Vector2.zero;
        rect.anchorMax = Vector2.one;
        // Stretch anchors with zero offsets make the child fill its parent.
        rect.offsetMax = rect.offsetMin = Vector2.zero;
        var view = container2DView.AddComponent<VisionEditorRoot2DView>();

        CoroutineHelper.PushCoroutine(initComponentWhileWaited(view));
        return view;
    }

    static IEnumerator initComponentWhileWaited(VisionEditorRoot2DView myComponent)
    {
        yield return new WaitForEndOfFrame();
        SceneCameraPropertiesSyncor sceneMainBorder = default;
        // Polls at each end of frame until a SceneCameraPropertiesSyncor exists; it keeps waiting
        // if none appears.
        while (!sceneMainBorder)
        {
            yield return new WaitForEndOfFrame();
            sceneMainBorder = FindObjectOfType<SceneCameraPropertiesSyncor>();
        }


        var renderCamera = sceneMainBorder.GetComponent<Camera>();
        renderCamera.targetDisplay = 2;
        // Binding happens only here, after the camera is found, so earlier UpdateViewRect calls
        // have no effect.
        myComponent.InitAsComponent(sceneMainBorder, renderCamera);
    }
}
