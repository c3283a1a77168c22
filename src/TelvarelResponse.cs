/// <summary>
/// 在线素材服务器的回复: code 为 "ok" (不分大小写) 时成功, 否则 msg 是错误信息.
/// </summary>
public class TelvarelResponse
{
    public string code;
    public string msg;
}
