using System;

/// <summary>
/// 动画剪辑，最小播放单元
/// </summary>
public interface IAnimateClip
{
    /// <summary>
    /// 开始准备播放
    /// </summary>
    void Prepare();
    /// <summary>
    /// 标记为已经准备好了
    /// </summary>
    bool Prepared { get; }
    /// <summary>
    /// 标记为已经播放完了
    /// </summary>
    bool Finished { get; }
    /// <summary>
    /// 判断是否正在播放
    /// </summary>
    bool isPlaying { get; }
    /// <summary>
    /// 当所有条件达成
    /// </summary>
    /// <returns></returns>
    bool CanPlay();
    /// <summary>
    /// 播放
    /// </summary>
    void Play();
    /// <summary>
    /// 直达结束
    /// </summary>
    void Finish();

    /// <summary>
    /// 正常退出
    /// </summary>
    Action OnAnimateQuit { get; set; }
}
