using System;

/// <summary>
/// 进程间通信的客户端: 收到的每条消息交给 OnRevCmd.
/// </summary>
public interface IServiceClient
{
    Action<string> OnRevCmd { set; }
    void StartClient();
}
