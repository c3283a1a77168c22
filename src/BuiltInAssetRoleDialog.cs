using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 内置的角色对话气泡样式库 (AssetLibrary 里的一个库): 每个样式是一个对话框预制体.
/// </summary>
public class BuiltInAssetRoleDialog : ScriptableObject
{
    [SerializeField]
    private List<CharacterDialog> dialogs = new List<CharacterDialog>();

    /// <summary>
    /// 所有样式 (副本, 不会改动库), 没有设置的项不列出.
    /// </summary>
    public List<CharacterDialog> List()
    {
        return dialogs.FindAll(d => d != null);
    }
}
