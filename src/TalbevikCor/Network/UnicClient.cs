using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace TalbevikCor.Network
{
    /// <summary>
    /// 在本机回环地址的 port 上接收 UDP 单播, 每个数据报在接收线程上交给 handler.
    /// Dispose 之后停止接收.
    /// </summary>
    public class UnicClient : IDisposable
    {
        readonly UdpClient m_Udp;
        readonly MessageReceiveHandler m_Handler;
        readonly Thread m_Thread;
        volatile bool m_Disposed;

        public UnicClient(int port, MessageReceiveHandler handler)
        {
            m_Handler = handler;
            m_Udp = new UdpClient(new IPEndPoint(IPAddress.Loopback, port));
            m_Thread = new Thread(receive) { IsBackground = true, Name = "UnicClient:" + port };
            m_Thread.Start();
        }

        void receive()
        {
            while (!m_Disposed)
            {
                byte[] data;
                IPEndPoint remote = new IPEndPoint(IPAddress.Any, 0);
                try
                {
                    data = m_Udp.Receive(ref remote);
                }
                catch (SocketException)
                {
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                if (!m_Disposed && m_Handler != null)
                {
                    m_Handler(data, remote);
                }
            }
        }

        public void Dispose()
        {
            if (m_Disposed)
            {
                return;
            }
            m_Disposed = true;
            m_Udp.Close();
        }
    }
}
