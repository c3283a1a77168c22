namespace TalbevikCor.FIO
{
    /// <summary>
    /// 异步文件操作的进度与结果. 调用方轮询 finished.
    /// </summary>
    public interface fioAsyncResult
    {
        float Progress { get; }
        string message { get; }
        /// <summary>
        /// 0 为成功, 负数为出错.
        /// </summary>
        int message_type { get; }
        bool finished { get; }
        bool hasError { get; }
    }

    /// <summary>
    /// 带操作对象的异步结果.
    /// </summary>
    public interface fioAsyncResult<T> : fioAsyncResult
    {
        T obj { get; set; }
    }
}
