using UnityEngine;

/// <summary>
/// 浮动菜单面板的预制体 (EditorConfig.MenuPanelSample).
/// </summary>
public class FloatMenuPanel : MonoBehaviour
{
}
