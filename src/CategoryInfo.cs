/// <summary>
/// 素材的一个分类; id 为 0 的是根分类 (全部).
/// </summary>
public class CategoryInfo
{
    public int id;
    public string name;
}
