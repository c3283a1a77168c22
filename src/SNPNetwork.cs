/*
 * Links two processes over a one-way named pipe, where the server writes lines and the client
 * reads them. SNPS_Server blocks in its constructor until a client connects. It queues strings
 * from SendString on a locked stack, and a background task sends them newest first. SNPS_Client
 * connects, blocking, in its constructor, and after StartClient it passes each received line to
 * the OnRevCmd callback on a worker thread. HandleCmd runs a string through the server's handlers
 * in order and stops at the first one that returns true.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading.Tasks;

/// <summary>
/// 服务器接受客户端发来的消息时需要检查消息发送来的身份。
/// </summary>
public class ApplicationStateReader : IStringHandler
{
    /// <summary>
    /// Static, and only set to true here, so once any handled string starts with "host" it stays
    /// true for the process.
    /// </summary>
    public static bool HostReady = false;
    public bool HandleString(string txt)
    {
        if (string.IsNullOrEmpty(txt))
        {
            return false;
        }
        // Only the prefix is checked, so "host" and "host:1" both match.
        if (txt.StartsWith("host")) //确保是我们需要的指令
        {
            HostReady = true;
            return true;
        }
        return false;
    }
}

public class CmdH_LogWriter : IStringHandler
{
    string fileName;

    public CmdH_LogWriter(string fileName)
    {
        this.fileName = fileName;
    }

    public bool HandleString(string txt)
    {
        // Appends each string as one line and returns false so that later handlers still see it. A
        // relative file name resolves against the working directory, and IO errors propagate to
        // HandleCmd's caller.
        System.IO.File.AppendAllLines(fileName, new string[] { txt });
        return false;
    }
}

public class SNPS_Client : IServiceClient
{
    private Action<string> OnRevClient;
    public NamedPipeClientStream client;

    public Action<string> OnRevCmd
    {
        set
        {
            // The callback runs on the reader task's thread rather than Unity's main thread.
            OnRevClient = value;
        }
    }

    public SNPS_Client(string pipeName)
    {
        // Connects to a pipe on the local machine, ".", for reading only. Connect with no timeout
        // blocks until the server exists and accepts.
        client = new NamedPipeClientStream(".", pipeName, PipeDirection.In);
        client.Connect();
    }

    public void StartClient()
    {
        //客户端立即返回，不阻塞主线程
        Task.Run(() =>
        {
            // Disposing the reader also disposes the pipe stream, so the client cannot read again
            // after the loop ends.
            using (StreamReader sr = new StreamReader(client))
            {
                while (true)
                {
                    // ReadLine returns null once the server closes the pipe, which ends the
                    // loop.
                    string msg = sr.ReadLine();          //从管道读取消息
                    if (msg == null)
                    {
                        break;
                    }
                    if (null != OnRevClient)
                    {
                        OnRevClient(msg);
                    }
                }
            }
        });
    }
}

public class SNPS_Server : IServiceServer
{
    private List<IStringHandler> handlers;
    private NamedPipeServerStream server;

    public SNPS_Server(string pipeName)
    {
        // Blocks the calling thread until a client connects, so building the server on Unity's
        // main thread freezes the game until then.
        server = new NamedPipeServerStream(pipeName, PipeDirection.Out);
        server.WaitForConnection();

        handlers = new List<IStringHandler>();
        // Order matters: the log writer always returns false, so every command is logged before
        // the state reader can claim it.
        handlers.Add(new CmdH_LogWriter("log_client.txt"));
        handlers.Add(new ApplicationStateReader());
    }
    /// <summary>
    /// 发送字符串，此时由收到的一方进行处理。
    /// </summary>
    /// <param name="cmd"></param>
    public void HandleCmd(string cmd)
    {
        if (cmd == null)
        {
            return;
        }
        for (int i = 0; i < handlers.Count; i++)
        {
            if (handlers[i].HandleString(cmd))
            {
                return;
            }
        }
    }
    #region 依赖注入 send string 到相应对象
    /// <summary>
    /// Because this is a stack, when several strings are waiting the most recent one is sent first.
    /// </summary>
    private Stack<string> cmdStack = new Stack<string>();
    public void SendString(string info)
    {
        lock (cmdStack)
        {
            cmdStack.Push(info);
        }
    }
    public void Remove(IStringHandler handle)
    {
        if (handlers.Contains(handle))
        {
            handlers.Remove(handle);
        }
    }
    #endregion
    public void StartServer()
    {
        //客户端立即返回，不阻塞主线程
        Task.Run(() =>
        {
            using (StreamWriter sw = new StreamWriter(server))
            {
                sw.AutoFlush = true;

                //线程外层使用一个死循环即可，用于进行异步Server端管道监听工作
                while (true)
                {
                    //Send
                    string msg = null;
                    bool hasMsg;
                    lock (cmdStack)
                    {
                        // Only the pop happens under the lock, and writing outside it keeps
                        // SendString callers from waiting on pipe IO.
                        hasMsg = cmdStack.Count > 0;
                        if (hasMsg)
                        {
                            msg = cmdStack.Pop();
                        }
                    }
                    if (hasMsg)
                    {
                        sw.WriteLine(msg);          //通过管道发数据
                        // A send is followed by 40 ms of sleep in total, and an idle pass by 20
                        // ms, which caps output at about 25 lines per second.
                        System.Threading.Thread.Sleep(20);
                    }
                    System.Threading.Thread.Sleep(20);
                }
            }
        });
    }
}
