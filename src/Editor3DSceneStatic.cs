
/// <summary>
/// 静态 3D 场景编辑器 (Editor3D_3DSceneEditor) 的静态入口.
/// </summary>
public static class Editor3DSceneStatic
{
    /// <summary>
    /// 当前编辑会话里的静态场景编辑器; 编辑器还没创建时为 null.
    /// </summary>
    public static Editor3D_3DSceneEditor Editor => VisionEditor.Editor?.Get<Editor3D_3DSceneEditor>();

    /// <summary>
    /// 打开或关闭静态场景编辑; 没有编辑器时什么也不做.
    /// </summary>
    public static void SetActive(bool enabled)
    {
        var editor = Editor;
        if (editor == null)
            return;
        if (enabled)
            editor.SetActive();
        else
            editor.SetDeactive();
    }
}
