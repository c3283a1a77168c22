/// <summary>
/// 放置画布层的方式：贴合命中的表面(Normal)或直立(Stand)。
/// </summary>
public enum PlaceKeyword
{
    Unknow,
    Normal,
    Stand,
}
