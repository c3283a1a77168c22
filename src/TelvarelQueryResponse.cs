/// <summary>
/// 素材列表查询的回复.
/// </summary>
public class TelvarelQueryResponse : TelvarelResponseBase<TelvarelQueryResult>
{
}
