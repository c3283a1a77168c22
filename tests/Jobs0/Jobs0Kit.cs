using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Threading;

// Calls the program's internal members as its own callers do, and serves one fixed answer on 127.0.0.1.
static class Jobs0Kit
{
    const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.Instance;

    public static object CallOn(Type type, object target, string method, params object[] args)
    {
        foreach (var m in type.GetMethods(Any))
        {
            if (m.Name == method && m.GetParameters().Length == args.Length)
            {
                try { return m.Invoke(target, args); }
                catch (ArgumentException) { continue; }
                catch (TargetInvocationException e) { System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw(); throw; }
            }
        }
        throw new MissingMethodException(type.Name, method);
    }

    public static object Call(object target, string method, params object[] args) => CallOn(target.GetType(), target, method, args);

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
