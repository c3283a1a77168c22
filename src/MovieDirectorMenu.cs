
/// <summary>
/// 编辑器主菜单. 菜单项执行后调用 CloseMenu 收起弹出的菜单.
/// </summary>
public static class MovieDirectorMenu
{
    /// <summary>
    /// 收起当前弹出的菜单; 没有弹出的菜单时什么也不做.
    /// </summary>
    public static void CloseMenu()
    {
        VisionPopupMenu.Close();
    }
}
