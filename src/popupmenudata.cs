using UnityEngine;

/// <summary>
/// 右键菜单的一项; VisionPopupMenu 按 sortIndex 排序. 没有 action 或 disabled 的项显示为灰色, 不能点击.
/// </summary>
public class popupmenudata
{
    public string txt;
    public Sprite sprite;
    public System.Action action;
    public int sortIndex;
    public bool disabled;
}
