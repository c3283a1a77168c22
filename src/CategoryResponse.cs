/// <summary>
/// 素材分类查询的回复.
/// </summary>
public class CategoryResponse : TelvarelResponseBase<CategoryData>
{
}
