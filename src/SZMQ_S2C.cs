/*
 * Sends queued string requests through a NetMQ request socket connected to localhost port 5774 and
 * hands each reply to the callback queued with it. SendString pushes onto a locked stack from any
 * thread. The task from StartClient pops requests newest first, sends one, and blocks for its
 * reply, polling every 10 ms when idle.
 */
using System;
using System.Collections.Generic;
using NetMQ;
using NetMQ.Sockets;

public class SZMQ_S2C
{
    // 开发为 服务器端 
    private RequestSocket socket;
    Stack<Request_s2c> request;
    public SZMQ_S2C()
    {
        // The > prefix connects instead of binding, so this side can start before its peer exists,
        // and requests wait until the peer appears.
        socket = new RequestSocket(">tcp://localhost:5774");
        request = new Stack<Request_s2c>();
    }

    public void StartClient()
    {
        System.Threading.Tasks.Task.Run(
            delegate () {
                using (socket)
                {
                    while (true)
                    {
                        Request_s2c r = default(Request_s2c);
                        bool hasRequest;
                        lock (request)
                        {
                            hasRequest = request.Count != 0;
                            if (hasRequest)
                                r = request.Pop();
                        }
                        if (!hasRequest)
                        {
                            // 具体业务逻辑处理时对清理现场的处理
                            System.Threading.Thread.Sleep(10);
                            continue;
                        }
                        // Sends and receives alternate strictly, as a request socket requires, so
                        // a reply that never arrives blocks every later request.
                        socket.SendFrame(r.request);
                        // The callback runs on the worker thread.
                        r.resultHandle?.Invoke(socket.ReceiveFrameString());// 采用消息回调的方式应对 响应式通知
                    }
                }
            });
    }
    /// <summary>
    /// 发送字符串
    /// </summary>
    /// <param name="cmd"></param>
    public void SendString(string cmd, Action<string> handle = null)
    {
        if (handle == null)
        {
            // A no-op callback stands in for null, so every queued request has something to
            // receive its reply.
            handle = delegate (string s) { };
        }
        lock (request)
        {
            request.Push(new Request_s2c
            {
                request = cmd,
                resultHandle = handle
            });
        }
    }
}
