/// <summary>
/// 进程间通信的客户端.
/// </summary>
public interface IServiceClient
{
}
