/// <summary>
/// 管道消息的处理器; 返回 true 表示消息已处理, 后面的处理器不再收到.
/// </summary>
public interface IStringHandler
{
    bool HandleString(string txt);
}
