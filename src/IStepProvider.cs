/// <summary>
/// 智能步骤控制器
/// </summary>
public interface IStepProvider
{
    /// <summary>
    /// 是否需要任意操作
    /// </summary>
    /// <returns></returns>
    bool AnyStep();
    /// <summary>
    /// 是否需要下一步
    /// </summary>
    /// <returns></returns>
    bool StepForward();
    /// <summary>
    /// 是否需要退步
    /// </summary>
    /// <returns></returns>
    bool StepBackward();
    /// <summary>
    /// 判断是否退出当前控制
    /// </summary>
    /// <returns></returns>
    bool CanQuit();
}
