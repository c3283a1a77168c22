/// <summary>
/// MQ 请求的处理器; 返回 true 时 result 作为回复发回.
/// </summary>
public interface IStringHandlerMQ
{
    bool Handle(string msg, out string result);
}
