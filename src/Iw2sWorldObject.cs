using UnityEngine;

/// <summary>
/// 世界中需要在屏幕上显示标记的物体（world to screen）。
/// </summary>
public interface Iw2sWorldObject
{
    /// <summary>
    /// 对应的屏幕对象的种类。
    /// </summary>
    string type { get; }
    Vector2 GetScreenRelativePosition();
}
