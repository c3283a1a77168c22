/*
 * Wraps a CategoryInfo as a dropdown option labelled with the category name.
 */
using UnityEngine.UI;

/// <summary>
/// 下拉框里的一个分类选项, 显示分类名.
/// </summary>
public class CategoryInfoUnityDropdownOption : Dropdown.OptionData
{
    public CategoryInfo Info { get; }

    public CategoryInfoUnityDropdownOption(CategoryInfo info)
        : base(info.name)
    {
        Info = info;
    }

    /// <summary>
    /// 素材库 code 的根选项 ("全部"): 选中时不限分类, 查询的素材库由面板决定.
    /// </summary>
    public CategoryInfoUnityDropdownOption(string text, string code)
        : this(new CategoryInfo { id = 0, name = text })
    {
    }

    /// <summary>
    /// Lets a CategoryInfo be used wherever an option is expected; null stays null instead of
    /// reaching info.name in the base constructor.
    /// </summary>
    public static implicit operator CategoryInfoUnityDropdownOption(CategoryInfo info)
    {
        return info == null ? null : new CategoryInfoUnityDropdownOption(info);
    }
}
