/*
 * Placement tools read position, rotation, uniform scale and bounds through this interface, write
 * them back through the setters, then call Comfirm.
 */
using UnityEngine;

/// <summary>
/// 可被拖拽放置工具移动、旋转和缩放的目标。Set 系列修改后由 Comfirm 确认这一次放置。
/// </summary>
public interface ITransformTarget
{
    Vector3 GetPosition();
    Vector3 GetEulerAngles();
    float GetScale();
    Bounds ReComputeBounds();
    void SetPosition(Vector3 position);
    void SetEulerAngles(Vector3 angle);
    void SetLocalScale(float scale);
    void Comfirm();
}
