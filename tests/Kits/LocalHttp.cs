// A small HTTP server on 127.0.0.1 at a free port, for the jobs that fetch from the asset server:
// each path answers with a fixed status, body and headers; other paths give 404.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

sealed class LocalHttp : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, Tuple<int, byte[], string[]>> routes = new Dictionary<string, Tuple<int, byte[], string[]>>();
    public string Address { get; }
    public readonly List<string> Requested = new List<string>();

    public LocalHttp()
    {
        Address = Listen(listener);
        new Thread(Serve) { IsBackground = true }.Start();
    }

    // starts the listener on a free port of 127.0.0.1 and gives its address
    public static string Listen(HttpListener listener)
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string address = "http://127.0.0.1:" + port + "/";
        listener.Prefixes.Add(address);
        listener.Start();
        return address;
    }

    // headers as "Name: value"
    public void Route(string pathAndQuery, int status, string body, params string[] headers)
    {
        lock (routes) routes[pathAndQuery] = Tuple.Create(status, Encoding.UTF8.GetBytes(body), headers);
    }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext ctx;
            try { ctx = listener.GetContext(); } catch { return; }
            var key = ctx.Request.Url.PathAndQuery;
            Tuple<int, byte[], string[]> r;
            lock (routes)
            {
                Requested.Add(key);
                if (!routes.TryGetValue(key, out r)) r = Tuple.Create(404, new byte[0], new string[0]);
            }
            ctx.Response.StatusCode = r.Item1;
            foreach (var h in r.Item3)
            {
                int i = h.IndexOf(':');
                ctx.Response.Headers[h.Substring(0, i)] = h.Substring(i + 1).Trim();
            }
            ctx.Response.ContentLength64 = r.Item2.Length;
            ctx.Response.OutputStream.Write(r.Item2, 0, r.Item2.Length);
            ctx.Response.Close();
        }
    }

    public void Dispose()
    {
        if (!listener.IsListening) return;
        listener.Stop();
        listener.Close();
    }
}
