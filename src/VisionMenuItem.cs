/*
 * Plain data for one menu entry. The shorter constructors pass null for the parts they lack and
 * false for hotkey listening, and all of them lead into the full constructor.
 */
using System;
using UnityEngine;

/// <summary>
/// 一个菜单项: 名称, 图标, 点击的动作, 或者展开的子菜单; 可带快捷键 (按住 longPressed 再按 Trigger).
/// </summary>
public class VisionMenuItem
{
    public string Name;
    public Sprite Icon;
    public Action Action;
    public VisionMenu Child;

    /// <summary>
    /// 是否响应快捷键.
    /// </summary>
    public bool ListenHotkey;

    /// <summary>
    /// No constructor sets the keys, so they stay an empty modifier list and KeyCode.None until the
    /// fields are assigned directly.
    /// </summary>
    public KeyCode[] longPressed = new KeyCode[0];
    public KeyCode Trigger = KeyCode.None;

    public VisionMenuItem(string name) : this(name, null, null, null, false)
    {
    }

    public VisionMenuItem(string name, Action action) : this(name, null, action, null, false)
    {
    }

    public VisionMenuItem(string name, Sprite icon, Action action) : this(name, icon, action, null, false)
    {
    }

    public VisionMenuItem(string name, Sprite icon, Action action, VisionMenu child, bool listenHotkey)
    {
        Name = name;
        Icon = icon;
        Action = action;
        Child = child;
        ListenHotkey = listenHotkey;
    }
}
