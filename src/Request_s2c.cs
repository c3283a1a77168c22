using System;

/// <summary>
/// 发给另一进程的一条请求, 回复到达后交给 resultHandle.
/// </summary>
public class Request_s2c
{
    public string request;
    public Action<string> resultHandle;
}
