// Part of the stand-in servers under stubs/Servers (compiled into each): starts an HttpListener on 127.0.0.1
// and answers its requests.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace StandInServers
{
    internal static class Loopback
    {
        /// <summary>A stand-in program's arguments: its folder, which must exist (else the usage, and exit 2), then the
        /// port (none: 0, a free one).</summary>
        public static (string Folder, int Port) Arguments(string[] args, string usage)
        {
            if (args.Length < 1 || !Directory.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: " + usage);
                Environment.Exit(2);
            }
            return (args[0], args.Length > 1 ? int.Parse(args[1]) : 0);
        }

        /// <summary>Starts the listener on 127.0.0.1 at the port (0: a free one) and gives its address, ending in "/".</summary>
        public static string Listen(HttpListener listener, int port)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            string address = "http://127.0.0.1:" + port + "/";
            listener.Prefixes.Add(address);
            listener.Start();
            return address;
        }

        /// <summary>Hands each request to handle on a pool thread, until the listener stops.</summary>
        public static void Serve(HttpListener listener, Action<HttpListenerContext> handle)
        {
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); }
                    catch (Exception) { return; }
                    ThreadPool.QueueUserWorkItem(_ => handle(ctx));
                }
            }) { IsBackground = true }.Start();
        }
    }
}
