using System;
using UnityEngine;

/// <summary>
/// 截图相机: 按主相机的设置, 从给定的位置和朝向把场景渲染成一张指定大小的图, 与窗口大小无关.
/// 第一次用到 I 时创建, 平时关着, 只在截图时渲染一帧.
/// </summary>
public class CameraScreenShoter : MonoBehaviour
{
    static CameraScreenShoter instance;

    Camera shotCamera;

    public static CameraScreenShoter I
    {
        get
        {
            if (!instance)
            {
                var go = new GameObject("[CameraScreenShoter]");
                instance = go.AddComponent<CameraScreenShoter>();
            }
            return instance;
        }
    }

    private void Awake()
    {
        shotCamera = gameObject.AddComponent<Camera>();
        // Disabled so the camera renders only when Render is called explicitly, never each frame.
        shotCamera.enabled = false;
    }

    private void OnDestroy()
    {
        if (instance == this)
            instance = null;
    }

    /// <summary>
    /// 从 view 的位置和朝向拍一张 size 大小的图, 交给 done. 视角, 清屏方式, 背景色和可见层取自主相机.
    /// </summary>
    public void CaptureScreen(TransformData view, Vector2Int size, Action<Texture2D> done)
    {
        var main = Camera.main;
        if (main)
        {
            shotCamera.fieldOfView = main.fieldOfView;
            shotCamera.clearFlags = main.clearFlags;
            shotCamera.backgroundColor = main.backgroundColor;
            shotCamera.cullingMask = main.cullingMask;
        }
        shotCamera.transform.position = view.Position;
        shotCamera.transform.eulerAngles = view.EulerAngles;

        var rt = RenderTexture.GetTemporary(size.x, size.y, 24);
        var previous = RenderTexture.active;
        try
        {
            shotCamera.targetTexture = rt;
            shotCamera.Render();
            RenderTexture.active = rt;
            // Each call creates a new Texture2D and hands it to done; it is not destroyed here.
            var shot = new Texture2D(size.x, size.y, TextureFormat.RGB24, false);
            shot.ReadPixels(new Rect(0, 0, size.x, size.y), 0, 0, false);
            shot.Apply();
            done?.Invoke(shot);
        }
        finally
        {
            // Runs even if rendering, reading or the callback throws, so the previous active
            // target comes back and the temporary texture is returned.
            shotCamera.targetTexture = null;
            RenderTexture.active = previous;
            RenderTexture.ReleaseTemporary(rt);
        }
    }
}
