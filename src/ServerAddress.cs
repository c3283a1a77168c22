using System;

/// <summary>
/// 服务器地址的设置: 环境变量给出本机的服务器 (如 http://127.0.0.1:8080/) 时, 把代码里地址的协议和主机换成它, 路径和参数不变;
/// 没有设置时地址不变. VISION_RESOURCE_SERVER 管素材服务器, VISION_UPDATE_SERVER 管更新检查和通知.
/// </summary>
public static class ServerAddress
{
    public const string ResourceVariable = "VISION_RESOURCE_SERVER";
    public const string UpdateVariable = "VISION_UPDATE_SERVER";

    /// <summary>
    /// 素材服务器上的地址.
    /// </summary>
    public static string Resource(string address)
    {
        return swap(ResourceVariable, address);
    }

    /// <summary>
    /// 更新检查和通知服务器上的地址.
    /// </summary>
    public static string Update(string address)
    {
        return swap(UpdateVariable, address);
    }

    static string swap(string variable, string address)
    {
        var server = Environment.GetEnvironmentVariable(variable);
        if (string.IsNullOrEmpty(server))
            return address;
        // 协议和主机之后的部分 (路径和参数) 保留
        int hostStart = address.IndexOf("://", StringComparison.Ordinal) + 3;
        int pathStart = address.IndexOf('/', hostStart);
        string path = pathStart < 0 ? string.Empty : address.Substring(pathStart + 1);
        return server.TrimEnd('/') + "/" + path;
    }
}
