using UnityEngine;

/// <summary>
/// 编辑器视图的配置资源 ("RuntimeEditorView"): 导航栏列出的各个视图和它们的界面布局.
/// </summary>
[CreateAssetMenu(menuName = "Evravel/编辑器视图配置")]
public class EditorViewProfile : ScriptableObject
{
    public EditorView[] Views = new EditorView[0];
}
