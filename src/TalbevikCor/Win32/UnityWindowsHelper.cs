using System.Diagnostics;

namespace TalbevikCor.Win32
{
    /// <summary>
    /// 外部进程的辅助.
    /// </summary>
    public static class UnityWindowsHelper
    {
        /// <summary>
        /// 逐行读取进程被重定向的输出与错误输出, 交给返回的 ProcessLogWatcher 的回调.
        /// </summary>
        public static ProcessLogWatcher WatchProgreeDebug(Process process)
        {
            return new ProcessLogWatcher(process);
        }
    }
}
