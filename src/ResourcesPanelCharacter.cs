/*
 * Builds one pooled clip per character outfit from the editor resource repository, keeps the clips
 * in ds.alreadyDisplay, and answers queries about them. Start hides the template prefab and runs
 * Refresh once. Refresh rebuilds the list, GetPackageNames reads it, and SetFilterString changes
 * the visibility of those same clips. The style, carry and other-type lists are handed out as
 * copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// 角色面板: 资源库里每个角色的每种造型 (描述与对应的选项) 占一格; 筛选栏按关键字筛选.
/// 风格, 携带物与其他类型的选项在 Inspector 里填写.
/// </summary>
public class ResourcesPanelCharacter : ResourcesPanel<ResourceContentDrawerCharacter>
{
    /// <summary>
    /// Supplies pooled clips through GetT, the template prefab, and the list of clips currently
    /// shown.
    /// </summary>
    [SerializeField]
    DataStruct ds = new DataStruct();

    [Serializable]
    class DataStruct : UIPanelDataStruct<ResourcesPanelCharacterClip> { }

    [SerializeField] List<string> styleNames = new List<string>();
    [SerializeField] List<string> carryNames = new List<string>();
    [SerializeField] List<string> otherTypies = new List<string>();

    protected override void Start()
    {
        base.Start();
        // Hides the template so it does not appear as an item itself.
        ds.prefab.gameObject.SetActive(false);
        Refresh();
    }

    /// <summary>
    /// 重新列出资源库里的角色; 没有选项的造型用空选项.
    /// </summary>
    public void Refresh()
    {
        ds.ClearAlreadyDisplay();
        foreach (var source in Vision.MovieDirector.Editor.Resource.repo.GetCharacters())
        {
            var data = source.Character?.m_data_obj;
            // A character with no data or no descriptions adds no items.
            if (data?.CharacterDesciptions == null)
                continue;
            for (int i = 0; i < data.CharacterDesciptions.Length; i++)
            {
                var clip = ds.GetT();
                clip.Prepare();
                ds.alreadyDisplay.Add(clip);
                // Selections are matched to descriptions by index. If the selection array is null
                // or shorter, the item gets a null selection; for example, 3 descriptions and 2
                // selections give the third item null.
                var selection = data.CharacterSelections != null && i < data.CharacterSelections.Length ? data.CharacterSelections[i] : null;
                clip.SetData(source, selection, data.CharacterDesciptions[i]);
            }
        }
    }

    /// <summary>
    /// 列出的角色包 (角色名), 不重复, 按出现顺序.
    /// </summary>
    internal List<string> GetPackageNames()
    {
        // Clips whose source chain gives a null or empty name are skipped. Distinct keeps the
        // first occurrence, so two outfits of one character yield one name.
        return ds.alreadyDisplay.Select(c => c.Source?.Character?.m_data_obj?.Name)
            .Where(n => !string.IsNullOrEmpty(n)).Distinct().ToList();
    }

    internal List<string> GetStyleNames()
    {
        // Returns a copy, so callers can change the result without touching the serialized list.
        return new List<string>(styleNames);
    }

    internal List<string> GetCarryString()
    {
        return new List<string>(carryNames);
    }

    internal List<string> GetOtherTypies()
    {
        return new List<string>(otherTypies);
    }

    /// <summary>
    /// 按空白分开关键字, 只显示名称含有关键字的格; 没有关键字时全部显示.
    /// </summary>
    internal void SetFilterString(string keyword)
    {
        // A null keyword is treated as empty. Splitting with null separators splits on any
        // whitespace, so "red  hat" gives two words and "   " gives none.
        var words = (keyword ?? string.Empty).Split((char[])null, StringSplitOptions.RemoveEmptyEntries).ToList();
        foreach (var clip in ds.alreadyDisplay)
        {
            // With no words every clip is shown; otherwise each clip decides for itself from the
            // words.
            if (words.Count == 0)
                clip.SetVisible(true);
            else
                clip.UpdateFilterMatch(words);
        }
    }
}
