using System.Net;
using System.Net.Sockets;

namespace TalbevikCor.Network
{
    /// <summary>
    /// 本机网络环境的查询.
    /// </summary>
    public static class NetworkEnv
    {
        /// <summary>
        /// 一个本机回环地址上当前空闲的 UDP 端口 (由系统分配).
        /// </summary>
        public static int GetAvailableUdpPort()
        {
            // Port 0 asks the system for a free port. The socket closes on return, so another
            // process can take the port before the caller uses it.
            using (UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0)))
            {
                return ((IPEndPoint)probe.Client.LocalEndPoint).Port;
            }
        }
    }
}
