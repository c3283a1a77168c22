/*
 * Opens a UnicClient on a UDP port that NetworkEnv reports as free, sends one datagram to it over
 * loopback and waits up to five seconds for the handler's signal. The handler decodes the bytes as
 * UTF-8. The result is checked after both sockets are disposed.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using TalbevikCor.Network;
using Xunit;

public class UnicClientTests
{
    [Fact]
    public void ADatagramSentToTheFreePortReachesTheHandler()
    {
        int port = NetworkEnv.GetAvailableUdpPort();
        string received = null;
        var got = new ManualResetEventSlim();
        using (var client = new UnicClient(port, (data, ep) => { received = Encoding.UTF8.GetString(data); got.Set(); }))
        using (var sender = new UdpClient())
        {
            byte[] reply = Encoding.UTF8.GetBytes("C:/a.png|C:/b.png");
            sender.Send(reply, reply.Length, new IPEndPoint(IPAddress.Loopback, port));
            // A timeout here fails the test instead of blocking it.
            Assert.True(got.Wait(5000));
        }
        Assert.Equal("C:/a.png|C:/b.png", received);
    }
}
