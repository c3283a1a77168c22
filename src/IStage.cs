/// <summary>
/// 舞台步骤信息
/// </summary>
public interface IStage
{
    /// <summary>
    /// 将要开始播放当前界面，让界面做相应的提前加载
    /// </summary>
    void Instantiate();

    /// <summary>
    /// Polled by the player after Instantiate; all stages must report true within about one second.
    /// </summary>
    bool InstantiateFinished { get; }

    /// <summary>
    /// 初始化内容,将内容按时序准备好
    /// </summary>
    void Init();
    /// <summary>
    /// 初始化完成
    /// </summary>
    bool InitFinished { get; }

    /// <summary>
    /// 开始播放当前舞台首个样本
    /// </summary>
    void Enter();
    /// <summary>
    /// 进入完成，可继续
    /// </summary>
    bool EnterFinished { get; }
    /// <summary>
    ///继续播放下一个动画样本
    /// </summary>
    /// <returns>播放器返回false时表示动画播放已经超出范围，自动跳转到下一个舞台</returns>
    bool MoveForward();
    /// <summary>
    /// 回退播放上一个动画样本
    /// </summary>
    /// <returns></returns>
    bool MoveBackward();

    /// <summary>
    /// 播放完毕，退出当前步骤
    /// </summary>
    void Quit();
    /// <summary>
    /// 退出完成，可以切换到下一个舞台
    /// </summary>
    bool QuitFinished { get; }
}
