using UnityEngine;

/// <summary>
/// 时间轴上正在拖动的物体. 拖动开始时记下, 结束时清空; 拖动期间其它片段的提示只对它显示.
/// </summary>
public static class Info
{
    public static GameObject currentDragGameobject;

    /// <summary>
    /// go 是否就是正在拖动的物体.
    /// </summary>
    public static bool IsCurrentDrag(GameObject go)
    {
        return currentDragGameobject && currentDragGameobject == go;
    }
}
