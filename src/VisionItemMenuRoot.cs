using UnityEngine;

/// <summary>
/// 菜单根节点的预制体 (EditorConfig.MenuRootPrefab).
/// </summary>
public class VisionItemMenuRoot : MonoBehaviour
{
}
