/*
 * Collects a process's redirected standard output and error line by line into two independent
 * channels. Each line goes to that channel's callback along with its index in that stream. The
 * constructor hooks only the streams whose redirection is enabled and starts asynchronous reading,
 * so the process must already be started with redirection set on StartInfo. One lock guards both
 * channels. While a channel has no handler, receive buffers its lines; attach then replays the
 * buffer using the indices the lines got on arrival.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace TalbevikCor.Win32
{
    /// <summary>
    /// 逐行接收一个进程的输出 (onReadLog) 与错误输出 (onReadErr); 回调的第二个参数是该行在各自流里的序号 (从 0 起).
    /// 回调在读取线程上调用. 设回调之前到达的行先存着, 设回调时按顺序补交.
    /// </summary>
    public class ProcessLogWatcher
    {
        readonly object m_Lock = new object();
        readonly Channel m_Log = new Channel();
        readonly Channel m_Err = new Channel();

        internal ProcessLogWatcher(Process process)
        {
            if (process.StartInfo.RedirectStandardOutput)
            {
                process.OutputDataReceived += (sender, e) => receive(m_Log, e.Data);
                process.BeginOutputReadLine();
            }
            if (process.StartInfo.RedirectStandardError)
            {
                process.ErrorDataReceived += (sender, e) => receive(m_Err, e.Data);
                process.BeginErrorReadLine();
            }
        }

        public Action<string, int> onReadLog
        {
            get { return m_Log.handler; }
            set { attach(m_Log, value); }
        }

        public Action<string, int> onReadErr
        {
            get { return m_Err.handler; }
            set { attach(m_Err, value); }
        }

        void receive(Channel stream, string line)
        {
            // A null line marks the end of the stream and is neither counted nor buffered.
            if (line == null)
            {
                return;
            }
            lock (m_Lock)
            {
                // The index is taken before the handler check, so buffered lines keep their
                // arrival numbers.
                int index = stream.count++;
                if (stream.handler == null)
                {
                    stream.pending.Add(line);
                    return;
                }
                stream.handler(line, index);
            }
        }

        void attach(Channel stream, Action<string, int> handler)
        {
            lock (m_Lock)
            {
                stream.handler = handler;
                // Setting null only detaches the handler. Later lines buffer again, and count
                // keeps growing.
                if (handler == null)
                {
                    return;
                }
                // This is the index of the oldest pending line. For example, with count 5 and 2
                // lines pending, the replay uses indices 3 and 4.
                int first = stream.count - stream.pending.Count;
                for (int i = 0; i < stream.pending.Count; i++)
                {
                    handler(stream.pending[i], first + i);
                }
                stream.pending.Clear();
            }
        }

        class Channel
        {
            public Action<string, int> handler;
            public readonly List<string> pending = new List<string>();
            public int count;
        }
    }
}
