/// <summary>
/// A simple class to pass information about an running operation through threads.
/// This was designed to update unity UI info in the main thread with global tasks in a child thread pool.
/// </summary>
public class ProcessingOperation
{
    /// <summary>
    /// Fraction from 0 to 1. ToString multiplies it by 100, so 0.5 prints as 50.00%.
    /// </summary>
    public float progress;

    public bool isDone;

    /// <summary>
    /// 是否发生错误等异常情况
    /// </summary>
    public bool hasError;

    /// <summary>
    /// 进度阶段描述文字
    /// </summary>
    public string message;

    /// <summary>
    /// 等同于isDONE
    /// </summary>
    /// <param name="detail"></param>
    public static implicit operator bool(ProcessingOperation detail)
    {
        // Lets a caller write if (op) to test completion. A null operation throws here.
        return detail.isDone;
    }

    /// <summary>
    /// 打印调试用的操作信息
    /// </summary>
    /// <returns></returns>
    public override string ToString()
    {
        return string.Format("Done:{0}, {1} , {2}%", isDone, message, (progress * 100).ToString("F"));
    }
}
