using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

// Serves one fixed answer on 127.0.0.1.
static class Jobs0Kit
{
    // A server on a free port that answers every GET with body; dispose to stop it.
    public sealed class OneAnswerServer : IDisposable
    {
        readonly HttpListener listener = new HttpListener();
        public string Address { get; }
        public int Requests;
        public string ETag;

        public OneAnswerServer(string body, string contentType = "application/json")
        {
            Address = LocalHttp.Listen(listener);
            var bytes = Encoding.UTF8.GetBytes(body);
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.GetContext(); } catch { return; }
                    Interlocked.Increment(ref Requests);
                    ctx.Response.ContentType = contentType;
                    if (ETag != null) ctx.Response.AddHeader("ETag", ETag);
                    ctx.Response.ContentLength64 = bytes.Length;
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            }) { IsBackground = true }.Start();
        }

        public void Dispose() => listener.Close();
    }
}
