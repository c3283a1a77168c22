using System;
using UnityEngine;

/// <summary>
/// 在指定时长，修改图形图像指定函数
/// </summary>
public class ICanvasAnimate
{
    /// <summary>
    /// Speed is stored as an integer in thousandths, so 1.5 is kept as 1500 and read back as 1.5.
    /// </summary>
    const float SpeedMutiple = 1000;

    /// <summary>
    /// 此动画的名称，
    /// </summary>
    public string DisplayName = "图形动画";

    /// <summary>
    /// 播放速率
    /// </summary>
    private uint m_StoredSpeed = (uint)SpeedMutiple;

    /// <summary>
    /// 绑定目标，如image text
    /// </summary>
    public string targetGuid;

    /// <summary>
    /// 在全局播放时刻中的起始播放时刻 - 单位是秒
    /// </summary>    
    public float StartTime;

    /// <summary>
    /// 渲染播放时长 - 表示播放的持续时间
    /// </summary>
    public float Length = 0f;


    /// <summary>
    /// 播放速率
    /// </summary>
    public float Speed
    {
        get
        {
            return m_StoredSpeed / SpeedMutiple;
        }
    }

    /// <summary>
    /// 获得此动画的作用时长
    /// </summary>
    public float Duration
    {
        get
        {
            // Length counts at speed 1, so Length 2 at Speed 0.5 gives a Duration of 4 seconds on
            // the timeline.
            return Length / Speed;
        }
    }

    /// <summary>
    /// 在整体播放时间线上的结束时刻
    /// </summary>
    public float End
    {
        get
        {
            return StartTime + Duration;
        }
    }

    /// <summary>
    /// 设置动画的播放速率
    /// </summary>
    /// <param name="speed">速率</param>
    /// <returns>当前的速率</returns>
    public float SetSpeed(float speed)
    {
        // Zero or negative speeds fall back to 1 after showing a top-most message box.
        if (speed <= 0)
        {
            speed = 1;
            TalbevikCor.Win32.MessageBox.ShowTopMost("播放速度不能为负数", "参数错误");
        }

        m_StoredSpeed = (uint)(speed * SpeedMutiple);
        // A floor of 5 thousandths keeps Speed above zero, so Duration never divides by zero.
        // Speed 0.001 is stored as 0.005.
        if (m_StoredSpeed < 5)
        {
            m_StoredSpeed = 5;
        }
        return this.Speed;
    }

    /// <summary>
    /// 判断整体的播放时间对于此片段 是否有需要, 在这个动画时间范围外，也将隐藏对应图形内容
    /// </summary>
    /// <param name="time"></param>
    /// <returns></returns>
    public virtual bool TimeInterest(float time)
    {
        // Both ends are inclusive, so a clip ending where the next one starts is active together
        // with it at that moment.
        return time >= StartTime && time <= End;
    }

    /// <summary>
    /// 当播放器进入此时区之前的时刻，将提前执行这个通知 （计划切换到隐藏状态)
    /// 提前将整体状态切换到播放前的准备状态 - 从准备状态开始走向 渲染expect状态
    /// </summary>
    public virtual void GetReady()
    {

    }

    /// <summary>
    /// 要求将动作执行到某个时刻
    /// </summary>
    /// <param name="globalTime"></param>
    public virtual void Seek(float globalTime)
    {
        // Errors from subclass seeks are logged rather than thrown, so one failing clip does not
        // stop the others from being seeked.
        try
        {
            float relativeTime = globalTime - StartTime;
            SeekRelative(relativeTime);
        }
        catch (Exception e)
        {
            TalbevikDebug.LogError(DisplayName + " seek time error " + e?.Message);
        }
    }

    protected virtual void SeekRelative(float relativeTime)
    {


    }

    /// <summary>
    /// 播放即将结束
    /// </summary>
    public virtual void OnExit()
    {
    }

    /// <summary>
    /// 设置持续时间
    /// </summary>
    /// <param name="duration"></param>
    internal void SetDuration(float duration)
    {
        // The inverse of Duration: a 2-second span at Speed 0.5 stores Length 1.
        Length = duration * Speed;
    }
}
