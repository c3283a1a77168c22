using UnityEngine;

/// <summary>
/// 菜单数据: 按分组排列的菜单项, 分组之间画分隔线.
/// </summary>
public class VisionMenu
{
    /// <summary>
    /// 菜单弹出的位置.
    /// </summary>
    public Vector2Int Location;

    public VisionMenuItem[][] MenuGroup = new VisionMenuItem[0][];
}
