using System.Net;

namespace TalbevikCor.Network
{
    /// <summary>
    /// 收到一个数据报: 内容与发送方.
    /// </summary>
    public delegate void MessageReceiveHandler(byte[] data, IPEndPoint remote);
}
