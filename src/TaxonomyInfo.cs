/// <summary>
/// 分类回复里的分类法记录; 程序不读它的字段.
/// </summary>
public class TaxonomyInfo
{
}
