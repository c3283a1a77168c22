using System;
using UnityEngine;

/// <summary>
/// 把场景中的一个点交给指针去拖动：指针移动后写回 point 并调用 changeCallback。
/// </summary>
public class PointBinder
{
    public Vector3 point;
    /// <summary>
    /// 点相对射线命中点的偏移。
    /// </summary>
    public Vector3 hitPointOffset;
    public Action<Vector3> changeCallback;
}
