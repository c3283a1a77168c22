/*
 * Plays a stage's clips one at a time, driven by the player's forward and backward calls. Init
 * prepares every clip and blocks until all of them report Prepared, then leaves no current clip
 * and AnimateIndex at -1. MoveForward and MoveBackward first act on the current clip, playing,
 * finishing or rewinding it, and step to a neighbouring clip only when it has nothing left to do.
 * They return false when no clip remains in that direction. Subclasses supply Instantiate, Enter
 * and Quit and set the other finished flags through their protected setters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

/// <summary>
/// 单步骤测试样本
/// </summary>
public abstract class StageSample : IStage, ICollection<IAnimateClip>
{
    protected List<IAnimateClip> m_Clips;

    public bool InstantiateFinished { get; protected set; } = false;
    public bool InitFinished { get; protected set; } = false;
    public bool EnterFinished { get; protected set; } = false;
    public bool QuitFinished { get; protected set; } = false;
    
    /// <summary>
    /// Null unless overridden, and in that case the log calls below are skipped.
    /// </summary>
    protected virtual IAnimateLogProvider Debug { get; }
    public StageSample(IAnimateClip[] clips)
    {
        m_Clips = new List<IAnimateClip>();
        m_Clips.AddRange(clips);
    }

    /// <summary>
    /// Clip last moved to; null after Init, so the first MoveForward goes straight to the next
    /// index.
    /// </summary>
    private IAnimateClip Current = null;

    public int Count
    {
        get
        {
            return m_Clips.Count;
        }
    }

    public bool IsReadOnly
    {
        get
        {
            return false;
        }
    }
    /// <summary>
    /// Index of Current in m_Clips; -1 after Init means no clip has been reached yet.
    /// </summary>
    public int AnimateIndex { get; protected set; } = 0;
    public virtual void Init()
    {
        for(int i = 0; i < this.m_Clips.Count; i++)
        {
            IAnimateClip clip = m_Clips[i];
            clip.Prepare();
        }
        // Waits with no timeout, polling every 20 ms and restarting the scan from the first clip.
        this.WaitClipsAppPrepared();
        Current = null;
        this.AnimateIndex = -1;
        this.InitFinished = true;
    }

    private void WaitClipsAppPrepared()
    {
        bool state = true;
        while (state)
        {
            state = false;
            for (int i = 0; i < this.m_Clips.Count; i++)
            {
                if (!m_Clips[i].Prepared)
                {
                    state = true;
                    Thread.Sleep(20);
                    break;
                }

            }
        }
    }

    /// <summary>
    /// 回退一个片段
    /// </summary>
    /// <returns></returns>
    public virtual bool MoveBackward()
    {
        if (this.Current != null)
        {
            // A clip that is prepared and not playing is already rewound, so the move goes on to
            // the previous clip; otherwise the current clip is finished if needed and prepared
            // again, and that rewind counts as the move.
            if (this.Current.Prepared && !this.Current.isPlaying)
            {
            }
            else
            {
                if (!Current.Finished)
                {
                    this.Current.Finish();
                    while (!this.Current.Finished)
                        Thread.Sleep(20);
                }
                this.Current.Prepare();
                while (!this.Current.Prepared)
                    Thread.Sleep(20);
                return true;
            }
            
        }

        this.AnimateIndex--;
        if (this.AnimateIndex < 0)
        {
            // Example: at index 0 the decrement gives -1, which is undone, and false tells the
            // player to leave the stage backward.
            this.AnimateIndex++;
            this.Debug?.log("没有上一个内容了，返回false；");
            return false;
        }
        this.Current = this.m_Clips[this.AnimateIndex];
        // The previous clip is left prepared but not played, so the next forward call plays it.
        this.Current.Prepare();
        while (!this.Current.Prepared)
            Thread.Sleep(20);
        return true;
    }

    /// <summary>
    /// 自动播放一个片段
    /// </summary>
    /// <returns></returns>
    public virtual bool MoveForward()
    {
        if (this.Current != null)
        {
            // A prepared clip is started and a playing clip is jumped to its end; either one
            // counts as the move, and only a clip in neither state lets the index advance.
            if (this.Current.Prepared)
            {
                this.Current.Play();
                return true;
            }
            if (this.Current.isPlaying)
            {
                this.Current.Finish();
                return true;
            }
        }

        this.AnimateIndex++;
        // Example with 3 clips: at index 2 the increment gives 3, which is undone, and false ends
        // the stage forward.
        if (this.AnimateIndex >= this.m_Clips.Count)
        {
            this.AnimateIndex--;
            this.Debug?.log("越界了，不能继续播放了");
            return false;
        }
        this.Current = this.m_Clips[this.AnimateIndex];
        // Depends on the clip having been prepared earlier, by Init or by a backward move.
        this.Current.Play();
        return true;
    }

    public IEnumerator<IAnimateClip> GetEnumerator()
    {
        return  this.m_Clips.GetEnumerator();
    }

    public void Add(IAnimateClip item) => this.m_Clips.Add(item);

    public void Clear() => this.m_Clips.Clear();

    public bool Contains(IAnimateClip item) => this.m_Clips.Contains(item);
    public void CopyTo(IAnimateClip[] array, int arrayIndex) => this.m_Clips.CopyTo(array, arrayIndex);
    public bool Remove(IAnimateClip item) => this.m_Clips.Remove(item);

    public abstract void Instantiate();
    public abstract void Enter();
    public abstract void Quit();
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.m_Clips.GetEnumerator();
    }
}
