using UnityEngine;

/// <summary>
/// 可玩场景物件 Metadata
/// </summary>
public class PlayerablePrefab : MonoBehaviour
{
    // 物件类型
    public PrefabType pType;

    // 标签
    [Header("用','分割")]
    public string tags;

    // 物件 ID
    public string uid;

    /// <summary>
    /// Unity calls Reset only in the editor, on first add or Reset, so uid isn't regenerated at
    /// runtime.
    /// </summary>
    private void Reset()
    {
        uid = this.GetHashCode().ToString();
    }
}
