/// <summary>
/// 进程间通信的服务器端: SendString 排队发送, StartServer 开始发送.
/// </summary>
public interface IServiceServer
{
    void SendString(string info);
    void StartServer();
}
