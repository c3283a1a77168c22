using System;
using System.Collections.Generic;

/// <summary>
/// 任务播放器接口
/// </summary>
public interface IStagePlayer : ICollection<IStage>, IEnumerable<IStage>, System.Collections.IEnumerable, System.Collections.IEnumerator
{


    /// <summary>
    /// 自动流程控制器
    /// </summary>
    IStepProvider stepProvider { get; set; }

    /// <summary>
    /// 初始化界面
    /// </summary>
    void Init();

    /// <summary>
    /// Raised on the thread that calls Init, after every stage has finished initialising.
    /// </summary>
    Action OnInitFinished { get; set; }
    /// <summary>
    /// 开始播放。将持续调用<see cref="stepProvider"/>来确定步骤
    /// </summary>
    void Play();

    /// <summary>
    /// 立即停止播放
    /// </summary>
    void QuitPlay();

    /// <summary>
    /// 跳转到第一个样本舞台
    /// </summary>
    void GoFirst();
    /// <summary>
    /// 跳转到最后一个样本舞台
    /// </summary>
    void GoLast();
    /// <summary>
    /// 跳转到指定的样本序号
    /// </summary>
    /// <param name="index">从0开始的序号</param>
    void GoIndex(int index);

    /// <summary>
    /// Raised on the play thread when the run ends, or on the caller's thread when QuitPlay aborts
    /// a run.
    /// </summary>
    Action OnPlayFinished { get; set; }
}
