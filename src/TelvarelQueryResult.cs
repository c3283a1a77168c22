/// <summary>
/// 一页素材: list 是这一页的素材, total 是符合条件的素材总数 (用于计算页数).
/// </summary>
public class TelvarelQueryResult
{
    public TelvarelAssetInfo[] list;
    public int total;
}
