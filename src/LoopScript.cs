/// <summary>
/// 游戏脚本运行强制接口，需要同时实现这三个接口
/// </summary>
public interface LoopScript
{

    /// <summary>
    /// Called once before the first Update.
    /// </summary>
    void Start();
    void Update();
    /// <summary>
    /// Called once after the last Update.
    /// </summary>
    void End();
}
