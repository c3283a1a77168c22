/// <summary>
/// 向资源服务器查询资源列表的请求; Request 是按当前条件生成的地址.
/// </summary>
public abstract class ClientResourceRequest
{
    public abstract string Request { get; }
}
