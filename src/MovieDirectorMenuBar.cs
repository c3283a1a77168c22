/*
 * Builds the main menu bar lazily. Update waits until a VisionGlobalCanvas exists, then
 * CreateMenus clones the hidden template button once for each top-level menu in
 * MovieDirectorMenuData. CreateMenus also gathers every hotkey item, including those in nested
 * submenus. On every frame after that, Update checks those hotkey items against the keyboard.
 * Clicking a button calls OpenMenu, which flattens the menu's groups into one popup list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 编辑器的主菜单栏: 全局画布出现后建立 MovieDirectorMenuData, 每个顶层菜单一个按钮, 点击时用弹出菜单列出它的菜单项.
/// 响应快捷键的菜单项在按住 longPressed 的键再按下 Trigger 时执行.
/// </summary>
public class MovieDirectorMenuBar : MonoBehaviour
{
    /// <summary>
    /// 顶层菜单按钮的样板: 每个顶层菜单复制一个, 按钮上的文字是菜单的标题.
    /// </summary>
    [SerializeField] private Button menuButton;

    /// <summary>
    /// Stays null until CreateMenus runs, so it also marks whether the menus have been built.
    /// </summary>
    private MovieDirectorMenuData data;

    private readonly List<VisionMenuItem> hotkeyItems = new List<VisionMenuItem>();

    private void Start()
    {
        // The template itself never shows; only its clones appear.
        menuButton.gameObject.SetActive(false);
    }

    private void Update()
    {
        // 帮助菜单的检查更新要用全局画布, 等它出现再建立菜单.
        if (data == null)
        {
            if (!FindObjectOfType<VisionGlobalCanvas>()) return;
            CreateMenus();
        }
        foreach (var item in hotkeyItems)
        {
            // For example, Trigger S with longPressed {LeftControl} fires on the frame S goes down
            // while LeftControl is held; an empty longPressed needs only Trigger.
            if (Input.GetKeyDown(item.Trigger) && Array.TrueForAll(item.longPressed, Input.GetKey))
            {
                item.Action?.Invoke();
            }
        }
    }

    private void CreateMenus()
    {
        data = new MovieDirectorMenuData();
        foreach (var menu in data.MainMenus)
        {
            Button button = Instantiate(menuButton, menuButton.transform.parent);
            button.name = menu.Key;
            button.gameObject.SetActive(true);
            button.GetComponentInChildren<Text>().text = menu.Key;
            // Each iteration captures its own menu, so every button opens its own menu.
            button.onClick.AddListener(() => OpenMenu(menu.Value));
            CollectHotkeys(menu.Value);
        }
    }

    private void CollectHotkeys(VisionMenu menu)
    {
        foreach (var group in menu.MenuGroup)
        {
            foreach (var item in group)
            {
                if (item.ListenHotkey) hotkeyItems.Add(item);
                if (item.Child != null) CollectHotkeys(item.Child);
            }
        }
    }

    /// <summary>
    /// 按分组的顺序列出菜单项; 只有子菜单的项在弹出菜单关闭后的下一帧列出子菜单, 两者都没有的显示为灰色.
    /// </summary>
    private void OpenMenu(VisionMenu menu)
    {
        var items = new List<popupmenudata>();
        foreach (var group in menu.MenuGroup)
        {
            foreach (var item in group)
            {
                // An item with both Action and Child runs only its Action; sortIndex keeps
                // insertion order across all groups.
                Action action = item.Action ?? (item.Child == null ? (Action)null : () => TalbevikCor.Unity.CoroutineHelper.PushJob(() => OpenMenu(item.Child)));
                items.Add(new popupmenudata { txt = item.Name, sprite = item.Icon, action = action, sortIndex = items.Count });
            }
        }
        VisionPopupMenu.DrawMenu(items);
    }
}
