/*
 * Covers the string handlers and the NetMQ pipes between two processes. ApplicationStateReader
 * sets a static HostReady flag, and CmdH_LogWriter appends each message as a line and returns
 * false. The SZMQ_C2S server on port 5773 echoes an unhandled request with a prefix, and the
 * SZMQ_S2C client on port 5774 hands each reply to the callback given with its request.
 */
using System.IO;
using NetMQ;
using NetMQ.Sockets;
using Xunit;

public class PipeMessageTests
{
    [Fact]
    public void OnlyAMessageStartingWithHostMarksTheHostReady()
    {
        IStringHandler reader = new ApplicationStateReader();
        // HostReady is static, so it is reset before the checks.
        ApplicationStateReader.HostReady = false;

        // The match is case-sensitive: Host ready with a capital does not count, while hostReady
        // does.
        Assert.False(reader.HandleString("Host ready"));
        Assert.False(ApplicationStateReader.HostReady);
        Assert.True(reader.HandleString("hostReady"));
        Assert.True(ApplicationStateReader.HostReady);
    }

    [Fact]
    public void TheLogWriterAppendsEachMessageAndLetsOthersHandleIt()
    {
        string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        IStringHandler writer = new CmdH_LogWriter(file);

        // Returning false leaves the message for any handler after this one.
        Assert.False(writer.HandleString("a"));
        writer.HandleString("b");

        Assert.Equal(new[] { "a", "b" }, File.ReadAllLines(file));
    }

    [Fact]
    public void AnUnhandledRequestIsEchoedBack()
    {
        new SZMQ_C2S().StartServer();
        // In NetMQ addresses, > means connect and @ means bind, so this client connects to the
        // server started above.
        using (var client = new RequestSocket(">tcp://localhost:5773"))
        {
            client.SendFrame("ping");
            Assert.True(client.TryReceiveFrameString(System.TimeSpan.FromSeconds(5), out string reply));
            Assert.Equal("s2c-rev:ping", reply);
        }
    }

    [Fact]
    public void ARequestToTheOtherProcessHandsItsReplyToTheCallback()
    {
        using (var other = new ResponseSocket("@tcp://localhost:5774"))
        {
            var client = new SZMQ_S2C();
            client.StartClient();
            string reply = null;
            client.SendString("ping", r => reply = r);

            Assert.True(other.TryReceiveFrameString(System.TimeSpan.FromSeconds(5), out string request));
            Assert.Equal("ping", request);
            other.SendFrame("pong");
            var until = System.DateTime.Now.AddSeconds(5);
            while (reply == null && System.DateTime.Now < until) System.Threading.Thread.Sleep(10);
            Assert.Equal("pong", reply);
        }
    }
}
