/*
 * The static Current field keeps the active tool even when no panel exists. ActiveTool updates it
 * and redraws a live panel, and Awake redraws, so a panel created later still shows the earlier
 * choice. handles and toggles are paired by index.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 编辑工具栏: 每个工具一个开关, 当前工具的开关亮起. 编辑器切换工具后调用 ActiveTool 同步显示.
/// </summary>
public class EditorToolsPanel : MonoBehaviour
{
    static EditorToolsPanel singleton;

    /// <summary>
    /// 当前亮起的工具, 没有时为 None.
    /// </summary>
    public static EditorHandle Current { get; private set; } = EditorHandle.None;

    [SerializeField] List<EditorHandle> handles = new List<EditorHandle>();
    [SerializeField] List<Toggle> toggles = new List<Toggle>();

    private void Awake()
    {
        singleton = this;
        Refresh();
    }

    private void OnDestroy()
    {
        if (singleton == this)
            singleton = null;
    }

    public static void ActiveTool(EditorHandle tool)
    {
        Current = tool;
        if (singleton != null)
            singleton.Refresh();
    }

    void Refresh()
    {
        // Extra entries in the longer list are ignored. With 5 handles and 4 toggles, only the
        // first 4 pairs update.
        for (int i = 0; i < handles.Count && i < toggles.Count; i++)
        {
            // 不发事件, 免得开关又反过来切换工具.
            toggles[i].SetIsOnWithoutNotify(handles[i] == Current);
        }
    }
}
