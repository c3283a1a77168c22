using System;
using System.Threading;

/// <summary>
/// A simple class to pass information about an running operation through threads.
/// This was designed to update unity UI info in the main thread with global tasks in a child thread pool.
/// </summary>
public class ProcessingOperation<T> : ProcessingOperation
{
    /// <summary>
    /// Holds the worker thread that fills this operation. The method that starts the thread sets
    /// it.
    /// </summary>
    public Thread processingThread;

    /// <summary>
    /// 进度完成时调用的回调
    /// </summary>
    public Action<T> onFinished;
}
