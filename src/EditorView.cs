/*
 * A serializable description of one editor view: its labels, icon, the state it selects, its
 * visibility flags, an activation event name and a layout snapshot.
 */
using UnityEngine;

[System.Serializable]
public class EditorView
{
    public string ViewName;

    public string ButtonName;

    public string Icon;
    public EditorViewState ViewType = EditorViewState.StageEditor;
    public bool ShowInNavigationBar = true;
    /// <summary>
    /// The manager builds a toggle only for views that are both Public and ShowInNavigationBar.
    /// </summary>
    public bool Public = true;

    /// <summary>
    /// 当激活视图时触发该事件
    /// </summary>
    public string ActiveCallback;
    public EditorUIAnimationSnap snap;
}
