/*
 * Runs an ordered list of stages on a background thread. Play first instantiates and initializes
 * every stage on the calling thread, waiting on each stage's flags with a timeout that raises
 * StagePlayerTimeOutException. Update then enters each stage in turn, polls the step provider to
 * move within it, quits it, and picks the next stage by the direction it was left in. The class
 * also acts as the collection of its stages and as a separate cursor over them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

/// <summary>
/// 播放器时资源等待超时
/// </summary>
public class StagePlayerTimeOutException : Exception
{

    string op;
    public StagePlayerTimeOutException(string operateName) {
        this.op = operateName;
    }
    public override string Message
    {
        get
        {
            // Puts the operation name before the base exception message, so the text reads the
            // operation, a timeout note, then the base message.
            return string.Format("操作:{0} 超时，{1}", op, base.Message);
        }
    }
}
/// <summary>
/// 演示过程控制样本
/// </summary>
public abstract class StagePlayerSample :  IStagePlayer
{
    /// <summary>
    /// Backing list for the collection members; both the cursor m_Index and the play loop's
    /// PlayIndex index into it.
    /// </summary>
    List<IStage> m_Stages;
    public Action OnInitFinished { get; set; }
    public Action OnPlayFinished { get; set; }
    
    /// <summary>
    /// Thread running Update; Play creates it and QuitPlay clears it.
    /// </summary>
    public Thread playThread;

    public int Count
    {
        get
        {
            return m_Stages.Count;
        }
    }

    public bool IsReadOnly
    {
        get
        {
            return false;
        }
    }

    public object Current
    {
        get
        {
            // Reads the stage at the cursor m_Index, which GoFirst, GoIndex, GoLast, MoveNext and
            // Reset move; it throws if the cursor is outside the list.
            return m_Stages[m_Index];
        }
    }

    public IStepProvider stepProvider
    {
        get
        {
            // The play loop reads this property on every poll, and each read calls GetStepProvider
            // again.
            return  GetStepProvider();
        }
        set
        {
            SetStepProvider(value);
        }
    }
    protected abstract void SetStepProvider(IStepProvider value);
    protected abstract IStepProvider GetStepProvider();

    /// <summary>
    /// 当前进度索引
    /// </summary>
    private int m_Index = 0;
    /// <summary>
    /// Index of the stage the play loop is on, kept apart from m_Index; Update drives it and
    /// OnFirstBoardRichBreak may rewrite it.
    /// </summary>
    protected int PlayIndex { get; set; } = 0;
    private void ClampIndex()
    {
        // Example with 5 stages: 7 becomes 4 and -2 becomes 0; with no stages both checks run and
        // the result is -1.
        if (m_Index < 0)
            m_Index = 0;
        if (m_Index >= m_Stages.Count)
            m_Index = m_Stages.Count - 1;
    }
    public StagePlayerSample(params IStage[] stages)
    {
        m_Stages = new List<IStage>();
        // Stages are copied into a new list, so later changes to the passed array do not reach the
        // player.
        m_Stages.AddRange(stages);
        this.Reset();
    }
    public virtual void Play()
    {
        // Init runs on the calling thread and blocks until every stage is instantiated and
        // initialized, or throws on timeout before any thread is started.
        this.Init();
        playThread = new Thread(this.Update);
        playThread.IsBackground = true;
        playThread.SetApartmentState(ApartmentState.STA);
        playThread.Start();
    }
    protected virtual  void Update()
    {
        bool isQuit = false;
        // Each run resets the cursor and always starts from the first stage.
        this.Reset();
        this.PlayIndex = 0;
        while (this.PlayIndex < m_Stages.Count)
        {
            IStage current = m_Stages[this.PlayIndex];
            current.Enter();
            // Polls every 25 ms with no timeout until the stage reports it has entered.
            while (!current.EnterFinished)
                Thread.Sleep(25);
            bool forward = true;
            // Polls the provider every 20 ms; forward is tested before backward and quit, and the
            // stage is left only when a move runs past its end or CanQuit is true.
            while (true)
            {
                if(stepProvider.StepForward())
                    if(!current.MoveForward())
                        {
                            forward = true;
                            break;
                        }
                if(stepProvider.StepBackward())
                    if(!current.MoveBackward())
                        {
                            // Running out backward sends the player to the previous stage once
                            // this one has quit.
                            forward = false;
                            break;
                        }
                if(stepProvider.CanQuit())
                    {
                        isQuit = true;
                        break;
                    }
                Thread.Sleep(20);
            }
            // The stage is quit and awaited in every exit case, a quit request included, before
            // the next stage is chosen.
            current.Quit();
            while (!current.QuitFinished)
                Thread.Sleep(25);
            if (isQuit)
                break;
            if (forward)
            {
                PlayIndex++;
            }
            else
            {
                PlayIndex--;
                // Example: backing out of stage 0 makes PlayIndex -1; the default hook resets it
                // to 0 and returns false, so stage 0 is entered again.
                if (PlayIndex < 0)
                    if (OnFirstBoardRichBreak())
                    {
                        break;
                    }
            }
        }
        // Raised on the play thread after the last stage is passed, on a quit request, or when the
        // hook ends play.
        this.OnPlayFinished?.Invoke();
    }
    protected virtual  bool OnFirstBoardRichBreak()
    {
        // Override to return true to end play when the first stage is left backward; if it returns
        // false, PlayIndex must be left inside the list.
        PlayIndex = 0;
        return false;
    }
    /// <summary>
    /// 播放中断
    /// </summary>
    public virtual void QuitPlay()
    {
        
        if(playThread!=null)
        {
            if (playThread.IsAlive)
            {
                // OnPlayFinished is raised here only while the thread is still running; a thread
                // that ended by itself has already raised it in Update.
                playThread.Abort();
                this.OnPlayFinished?.Invoke();
            }
                
            playThread = null;
        }
    }
    public void Add(IStage item)
    {
        m_Stages.Add(item);
    }

    public void Clear()
    {
        m_Stages.Clear();
    }

    public bool Contains(IStage item)
    {
        return m_Stages.Contains(item);
    }

    public void CopyTo(IStage[] array, int arrayIndex)
    {
        m_Stages.CopyTo(array, arrayIndex);
    }

    public IEnumerator<IStage> GetEnumerator()
    {
        return m_Stages.GetEnumerator();
    }

    /// <summary>
    /// 跳转到第一页
    /// </summary>
    public void GoFirst()
    {
        // The Go methods move only the cursor m_Index; the play loop follows PlayIndex.
        m_Index = 0;
    }

    /// <summary>
    /// 跳转到指定页
    /// </summary>
    /// <param name="index"></param>
    public void GoIndex(int index)
    {
        m_Index = index;
        ClampIndex();
    }

    /// <summary>
    /// 跳到末尾页
    /// </summary>
    public void GoLast()
    {
        this.m_Index = m_Stages.Count - 1;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    public void Init()
    {
        for (int i = 0; i < this.m_Stages.Count; i++)
            m_Stages[i].Instantiate();
        // All stages are instantiated before any is initialized, and each wait gets its own
        // one-second budget.
        WaitAllStageMetConditions((stage) => stage.InstantiateFinished);
        for (int i = 0; i < this.m_Stages.Count; i++)
            m_Stages[i].Init();
        WaitAllStageMetConditions((stage) => stage.InitFinished);
        this.OnInitFinished?.Invoke();
    }
    private void WaitAllStageMetConditions(Func<IStage, bool> mets)
    {
        // Budget in ms, spent only by sleeps: each pass that finds an unmet stage sleeps 25 ms, so
        // the 40th such sleep throws.
        int waitTime = 1000;
        bool state = true;
        while(state)
        {
            state = false;
            // Each pass restarts from the first stage and stops at the first one not yet ready.
            for (int i = 0; i < this.m_Stages.Count; i++)
                if (!mets(m_Stages[i]))
                {
                    state = true;
                    Thread.Sleep(25);
                    waitTime-=25;
                    if (waitTime <= 0)
                        throw new StagePlayerTimeOutException("等待实例完成" + mets.Method.ToString());
                    break;
                }
        }
    }

    public bool MoveNext()
    {
        // The cursor advances before the bounds test; it starts at 0 after Reset.
        m_Index++;
        return m_Index < m_Stages.Count;
    }

    public bool Remove(IStage item)
    {
        return m_Stages.Remove(item);
    }

    public void Reset()
    {
        m_Index = 0;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        // Non-generic enumeration hands back the player itself, so it shares its cursor with
        // Current and the Go methods.
        return this;
    }

    
}
