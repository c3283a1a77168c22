/// <summary>
/// 进程间通信的服务器端.
/// </summary>
public interface IServiceServer
{
}
