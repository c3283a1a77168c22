/*
 * Runs a NetMQ reply socket on localhost port 5773 that answers each request on a background task.
 * Each received frame goes through the handler list in order, and the first handler that reports
 * success supplies the reply. Otherwise the message is echoed back with the prefix "s2c-rev:".
 */
using System.Collections.Generic;
using NetMQ;
using NetMQ.Sockets;

public class SZMQ_C2S
{
    // server 开发为 客户端 本质为开发进程间的交流，由工程师决定是否进行持久化
    private ResponseSocket socket;
    private List<IStringHandlerMQ> handlers;
    public SZMQ_C2S()
    {
        // The @ prefix makes NetMQ bind rather than connect, so construction fails if the port is
        // already taken.
        socket = new ResponseSocket("@tcp://localhost:5773");
        handlers = new List<IStringHandlerMQ>();
    }
    /// <summary>
    /// 本地调用可以采用Task 采用新的开启线程的方式
    /// </summary>
    public void StartServer()
    {
        // 释放实质是开启另一个线程进行阻塞操作
        System.Threading.Tasks.Task.Run(() => {
            using (socket)
            {
                while (true)
                {
                    var msg = socket.ReceiveFrameString();
                    // A reply socket must send exactly one reply for each receive before it can
                    // receive again, which is why HandleMsg returns a string on every path.
                    socket.SendFrame(HandleMsg(msg));
                }
            }
        });
    }
    /// <summary>
    /// 尝试处理返回事件
    /// </summary>
    /// <param name="msg"></param>
    /// <returns></returns>
    private string HandleMsg(string msg)
    {
        for (int i = 0; i < handlers.Count; i++)
        {
            string result;
            if (handlers[i].Handle(msg, out result))
            {
                return result;
            }
        }
        return $"s2c-rev:{msg}";
    }
    internal void Unreg(IStringHandlerMQ handle)
    {
        if (handlers.Contains(handle))
        {
            handlers.Remove(handle);
        }
    }
}
