/// <summary>
/// Holds an array of CategoryItem values and looks them up by id or name with a linear scan that
/// returns the first match. Because CategoryItem is a struct, a failed lookup returns an item with
/// a null name and zero id and count; the Try methods add a found flag. The lookups need items to
/// be non-null, while GetNames returns null and Default returns an empty item when it is unset.
/// </summary>
public class Category
{
    public CategoryItem[] items;
    public CategoryItem Default { get => GetDefault(); }

    public string[] GetNames()
    {
        if (items == null)
            return null;
        string[] names = new string[items.Length];
        for (int i = 0; i < names.Length; i++)
        {
            names[i] = items[i].name;
        }
        return names;
    }

    public CategoryItem GetCategoryByID(int cname)
    {
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].id.Equals(cname))
            {
                return items[i];
            }
        }
        return default;
    }

    public CategoryItem GetDefault()
    {
        if (items == null || items.Length == 0)
            return default;
        return items[0];
    }

    public CategoryItem GetCategoryByName(string cname)
    {
        for (int i = 0; i < items.Length; i++)
        {
            // The comparison is ordinal and case-sensitive.
            if (items[i].name.Equals(cname))
            {
                return items[i];
            }
        }
        return default;
    }
    public bool TryGetCategoryByID(int cname, out CategoryItem category)
    {
        category = default;
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].id.Equals(cname))
            {
                category = items[i];
                return true;
            }
        }
        return false;
    }

    public bool TryGetCategoryByName(string cname, out CategoryItem category)
    {
        category = default;
        for (int i = 0; i < items.Length; i++)
        {
            if (items[i].name.Equals(cname))
            {
                category = items[i];
                return true;
            }
        }
        return false;
    }

    public static Category FromUrl(string url)
    {
        return DownloadHelper.GetCategory(url);
    }
}

public struct CategoryItem
{
    public string name { get; set; }
    public int id { get; set; }
    public int count { get; set; }
}
