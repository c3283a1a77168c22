/*
 * Sets the orthographic size of its camera to half of the UI height, and repeats this whenever the
 * scene reports a resolution change.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Camera))]
public class VisionCameraCanvasAutoScaler : MonoBehaviour {

    [SerializeField]
    Camera cam;

    CanvasScaler scaler;

    void Start () {
        scaler = GetComponentInChildren<CanvasScaler>();
        // Both the listener hookup and the first sizing happen inside the callback passed to
        // DoInLater, not in Start itself.
        TalbevikCor.Unity.CoroutineHelper.DoInLater(() => {
            GameObject.FindObjectOfType<SceneMainRectToCamera>().OnResolutionChanged.AddListener(programResolutionChanged);
            UpdateCameraSize();
        }, 0.25f);
    }

    void UpdateCameraSize () {

        // 若按屏幕尺寸缩放，调整摄像机来适应UI大小。
        if (scaler && scaler.uiScaleMode == CanvasScaler.ScaleMode.ScaleWithScreenSize) {
            float h = scaler.transform.transform.GetComponent<RectTransform>().rect.height;
            // The orthographic size is half the visible height, so a 1080-high canvas gives 540
            // and the view spans the canvas vertically.
            cam.orthographicSize = h / 2;
        } else {

            // 其他缩放模式（如3DTopText），按程序UI倍率与屏幕对齐。
            float h = Screen.height / Global.Program.UIScale;
            cam.orthographicSize = h / 2;

        }
    }

    private void programResolutionChanged (int arg0, int arg1) {
        UpdateCameraSize();
    }
}
