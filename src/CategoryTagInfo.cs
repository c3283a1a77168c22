/// <summary>
/// 分类回复里的标签记录; 程序不读它的字段.
/// </summary>
public class CategoryTagInfo
{
}
