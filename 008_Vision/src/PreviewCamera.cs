using UnityEngine;

/// <summary>
/// 相机预览窗：打开、关闭，并跟随一个相机的变换。
/// </summary>
public interface PreviewCamera
{
    void SetOn();
    void SetOff();
    void SyncTransform(Transform source);
}
