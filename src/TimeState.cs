/*
 * A time-driven state machine whose clips occupy spans on a timeline, with at most one current at
 * a time. Seek finds the clip covering the given time, falling back to defaultState. When that
 * clip differs from the current one, Seek calls OnExit on the old clip and OnEnter on the new one,
 * then seeks the current clip. TimeStateValue stores a time as whole milliseconds in an unsigned
 * integer and runs before and after hooks around each accepted change.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Events;

public class TimeStateMachine
{
    private List<TimeStateClip> states = new List<TimeStateClip>();

    protected TimeStateClip defaultState;

    protected TimeStateClip current;

    /// <summary>
    /// A clip already present is not added twice. The argument is returned with its own type so
    /// calls can be chained.
    /// </summary>
    public T Add<T>(T clip) where T : TimeStateClip
    {
        if (!states.Contains(clip))
        {
            states.Add(clip);
        }
        return clip;
    }

    public void Seek(float time)
    {
        // A null result, with no match and no default, leaves no current clip after the old one
        // exits.
        var target = GetMatchState(time);

        if (current != target)
        {
            // need be change
            if (current != null)
            {
                current.OnExit();
            }

            current = target;

            // If no clip matches and defaultState is null, current becomes null here.
            if (current != null)
            {
                current.OnEnter();
            }
        }

        // Seeked on every call while a state is current, including right after OnEnter.
        if (current != null)
        {
            current.Seek(time);
        }
    }


    private TimeStateClip GetMatchState(float time)
    {
        // Sorting by Start before each lookup makes Find return the earliest-starting clip that
        // covers the time when clips overlap. List.Sort is not stable, so clips with equal starts
        // have no fixed order.
        if (states.Count>1)
        {
            SortStatesByTime();
        }

        var clip = states.Find(item => { return item.TimeInterest(time); });
        if (clip == null)
        {
            return defaultState;
        }
        return clip;
    }

    private void SortStatesByTime()
    {
        states.Sort(sortTimeStateClip);
    }

    private int sortTimeStateClip(TimeStateClip x, TimeStateClip y)
    {
        return x.Start.value.CompareTo(y.Start.value);
    }
}

/// <summary>
/// 一个时刻的定义
/// </summary>
public class TimeStateValue
{
    /// <summary>
    /// Example: 2.5 seconds is stored as 2500, and anything below a millisecond is dropped by the
    /// cast.
    /// </summary>
    public const  float timeExchangeScale = 1000f;

    public static implicit operator TimeStateValue(float value)
    {
        return new TimeStateValue() { value = value };
    }

    public static implicit operator float(TimeStateValue value)
    {
        return value.value;
    }


    private ulong m_StorageValue = 0;

    public System.Action before;

    public System.Action after;

    /// <summary>
    /// 值储存方式
    /// </summary>
    public float value
    {
        get { return m_StorageValue / timeExchangeScale; }

        set
        {
            // Zero and negative values are ignored, which leaves the stored time unchanged and
            // skips both hooks.
            if (value> 0)
            {                
                beforeSetValue(); /// 值设置之前需要中断对应的状态
                m_StorageValue = ((ulong)(value * timeExchangeScale));
                afterSetvalue(); /// 值将改变为一个新的状态
            }
        }
    }

    /// <summary>
    /// Exceptions thrown by a hook are swallowed, so a failing hook does not stop the value from
    /// changing.
    /// </summary>
    protected virtual void beforeSetValue()
    {
        try
        {
            if (before != null)
            {
                before();
            }
        }
        catch { }
    }

    protected virtual void afterSetvalue()
    {
        try
        {
            if (after!=null)
            {
                after();
            }
        }
        catch { }
    }
}


public class TimeStateClip
{
    /// <summary>
    /// Assigning a float builds a new TimeStateValue, so hooks attached to an older instance do not
    /// carry over. The setter ignores 0, but storage already starts at 0.
    /// </summary>
    public TimeStateValue Start = 0f;

    public TimeStateValue Length = 1f;

    public float End
    {
        get { return (float)Start + Length; }
    }

    /// <summary>
    /// Inclusive at both ends. A clip ending where the next one starts also covers that shared
    /// instant, and the sort hands the instant to the earlier-starting clip.
    /// </summary>
    public bool TimeInterest(float time)
    {
        return time >= Start && time <= End;
    }

    public virtual void OnEnter()
    {

    }

    public virtual void Seek(float time)
    {
    }

    public virtual void OnExit()
    {

    }
}
