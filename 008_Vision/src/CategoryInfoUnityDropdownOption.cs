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

    public static implicit operator CategoryInfoUnityDropdownOption(CategoryInfo info)
    {
        return info == null ? null : new CategoryInfoUnityDropdownOption(info);
    }
}
