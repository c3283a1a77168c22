/*
 * Drives one canvas layer's graphics and its timed animations to a given time on the playback
 * timeline. SetCnavas must come first. Prepare, QuitPlay and Seek then fan out to each graphic not
 * marked destroyed, images before texts. Seek also keeps a running set of animations whose span
 * covers the current time, exiting those that drop out and readying those that come in, before
 * seeking each running one. SetCnavasAnimate adds a show and a hide animation plus system
 * keep-visible and keep-invisible spans that fill the timeline around them.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Vision;


/// <summary>
///  指定对一个图层画布的动画的更改。
///  目前支持出场动画，退出动画，动画
/// </summary>
public class CanvasLayerAnimator : IPlayableObject
{
    /// <summary>
    /// Every method reads this field, so it must be set through SetCnavas before any other call.
    /// </summary>
    ICanvasLayer canvas;

    public ICanvasLayer Canvas
    {
        get
        {
            return canvas;
        }
    }

    /// <summary>
    /// 准备播放
    /// </summary>
    public void Prepare()
    {
        Enumerate(item => {
            item.Prepare();
        });
    }

    /// <summary>
    /// 解除播放使用状态
    /// </summary>
    public void QuitPlay()
    {
        Enumerate(item => {
            item.QuitPlay();
        });
    }

    /// <summary>
    /// 时间跳转到某个指定位置时刻
    /// </summary>
    /// <param name="time">时刻</param>
    public void Seek(float time)
    {
        canvas.SetTimelineDirty();
        // A hidden canvas hides each of its graphics instead of seeking them.
        if (canvas.Visible)
        {
            Enumerate(item => {
                item.Seek(time);
            });
        }
        else
        {
            Enumerate(item =>
            {
                item.SetVisible(false);
            });
        }

        // animations interested in this time

        List<ICanvasAnimate> needToAdd = animations.FindAll(anim => {
            // TimeInterest is inclusive at both ends. Example: A spans 0 to 1, B spans 0.5 to 2,
            // and only A is running. Seek(1.5) selects B here, marks B as added and A as removed,
            // calls A.OnExit and then B.GetReady, and finally seeks B to 1.5.
            return anim.TimeInterest(time);
        });

        // have animation that need to add.
        List<ICanvasAnimate> addedAnims = needToAdd.FindAll(anim => {
            return !runningAnimations.Contains(anim);
        });


        // running animations no longer needed.
        List<ICanvasAnimate> needToRemove = runningAnimations.FindAll(anim => {
            return !needToAdd.Contains(anim);
        });


        // exit unneeded animations
        foreach (var item in needToRemove)
        {
            // All exits happen before any readying, so at a handover the outgoing OnExit calls
            // precede the incoming GetReady calls.
            item.OnExit();
            runningAnimations.Remove(item);
        }


        // get ready
        foreach (var item in addedAnims)
        {
            item.GetReady();
            runningAnimations.Add(item);
        }

        // This includes animations readied just above, so they are positioned in the same call.
        foreach (var item in runningAnimations)
        {
            item.Seek(time);
        }
    }

    /// <summary>
    /// Subclasses can override this to change which graphics the broadcast methods visit.
    /// </summary>
    protected virtual void Enumerate(Action<VisionGraphicBehaviour> handle)
    {
        foreach (var item in canvas.Images)
        {
            if (!item.MarkAsDestroyed)
            {
                handle(item);
            }
        }

        foreach (var item in canvas.Texts)
        {
            if (!item.MarkAsDestroyed)
            {
                handle(item);
            }
        }
    }


    /// <summary>
    /// Holds every animation added so far; nothing in this class removes entries. runningAnimations
    /// is the subset that covered the last seek time.
    /// </summary>
    List<ICanvasAnimate> animations = new List<ICanvasAnimate>();

    List<ICanvasAnimate> runningAnimations = new List<ICanvasAnimate>();

    /// <summary>
    /// 设置动画作用的图层画布
    /// </summary>
    internal void SetCnavas(ICanvasLayer canvasLayer)
    {
        canvas = canvasLayer;
    }

    /// <summary>
    /// 添加一些图形图像播放规则
    /// </summary>
    /// <param name="list"></param>
    internal void AddAnimates(params ICanvasAnimate[] list)
    {
        animations.AddRange(list);
    }

    /// <summary>
    /// 添加一些图形图像播放规则
    /// </summary>
    /// <param name="list"></param>
    internal void AddAnimates(List<ICanvasAnimate> list)
    {
        animations.AddRange(list);
    }

    /// <summary>
    /// Needs a non-null hide, a non-null show and a canvas already set, because the generated spans
    /// use the canvas field. Example: show starts at 2 with length 0.2, and hide starts at 8 with
    /// length 0.2, both at speed 1. The call adds invisible from 0 to 2, invisible from 8.2 to
    /// Player.CaptureMaxLength when that is larger, and visible from 2.2 to 8.
    /// </summary>
    internal void SetCnavasAnimate(ICanvasAnimate hide, ICanvasAnimate show)
    {
        AddAnimates(show, hide);

        float showStart = show.StartTime;
        float hideEnd = hide.End;

        float hideStart = hide.StartTime;
        float showEnd = show.End;

        if (showStart > 0)
        {
            AddAnimates(new icanim_KeepCanvasInvisible(canvas, 0, showStart));
        }

        if (hideEnd < Player.CaptureMaxLength)
        {
            AddAnimates(new icanim_KeepCanvasInvisible(canvas, hideEnd, Player.CaptureMaxLength));
        }

        if (showEnd < hideStart)
        {
            AddAnimates(new icanim_KeepCanvasVisible(canvas, showEnd, hideStart));
        }
    }
}
