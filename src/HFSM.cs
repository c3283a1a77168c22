/*
 * A small state machine keyed by values of T. States are registered with Add and configured by
 * chaining OnEnter, OnUpdate, OnExit, NextIs and ShouldLeave on the returned HObjectState. Each
 * Process call does one of three things: it enters the current state, updates it, or, once its
 * leave condition holds, exits it and moves to the state named by NextIs. It recurses after
 * entering or exiting, so several of these steps can happen in one call. Each handler phase runs a
 * behaviour's before, running and after hooks in that order.
 */
using System;
using System.Collections.Generic;
/// <summary>
/// 状态管理结构
/// </summary>
public class HFSM<T>
{
    private IDictionary<T, HObjectState<T>> states = new Dictionary<T, HObjectState<T>>();


    private T m_currentState;

    private HObjectState<T> m_currentBehaviour;

    /// <summary>
    /// Throws on a duplicate key. Returns the new state so its configuration can be chained.
    /// </summary>
    public HObjectState<T> Add(T state)
    {
        if (!states.ContainsKey(state))
        {
            states.Add(state, new HObjectState<T>(state));
        }
        else
        {
            throw new Exception(string.Format("State {0} already exist,cannot addite to fsm", state));
        }
        return states[state];
    }

    public void Process()
    {
        // The first call looks up m_currentState, which starts as default(T). A state under that
        // key must already be added, or the dictionary indexer throws KeyNotFoundException.
        if (m_currentBehaviour == null)
        {
            // Getting Initial state of the FSM
            m_currentBehaviour = states[m_currentState];
            m_currentBehaviour.Enter();

            // Recursing straight after Enter lets a state whose condition already holds exit in
            // the same call. A state with no ShouldLeave counts as done, so a chain of such states
            // is passed through within one call.
            Process();

        }
        else
        if (m_currentBehaviour.isDone())
        {
            m_currentBehaviour.Exit();

            m_currentState = m_currentBehaviour.GetNextState();
            m_currentBehaviour = null;

            Process();
        }
        else
        {
            m_currentBehaviour.Update();
        }
    }
}

/// <summary>
/// The base hooks do nothing. Subclasses override only the phases they need.
/// </summary>
public class HObjectBehaviour
{
    /// <summary>
    /// 播放前的一些逻辑任务
    /// </summary>
    public virtual void before()
    {
    }

    /// <summary>
    /// 播放
    /// </summary>
    public virtual void running()
    {
    }

    /// <summary>
    /// 播放后的一些逻辑任务
    /// </summary>
    public virtual void after()
    {
    }

}



/// <summary>
/// 状态机的状态
/// </summary>
public class HObjectState<T>
{
    public enum FSMStateState
    {
        None,
        Enter,
        Update,
        Exit
    }

    public HObjectState<T> ShouldLeave(Func<bool> shouldLeave)
    {
        quitCondition = shouldLeave;
        return this;
    }


    private T m_State;

    private T m_NextState;

    private FSMStateState m_statestate;

    private HObjectBehaviour m_Enter;

    private HObjectBehaviour m_Update;

    private HObjectBehaviour m_Exit;

    public FSMStateState State
    {
        get { return m_statestate; }
    }


    public HObjectState(T state)
    {
        m_State = state;
    }

    public HObjectState<T> OnEnter(HObjectBehaviour handler)
    {
        m_Enter = handler;
        return this;
    }
    public HObjectState<T> OnUpdate(HObjectBehaviour handler)
    {
        m_Update = handler;
        return this;
    }
    public HObjectState<T> OnExit(HObjectBehaviour handler)
    {
        m_Exit = handler;
        return this;
    }

    public HObjectState<T> NextIs(T state)
    {
        m_NextState = state;
        return this;
    }
    public T GetNextState()
    {
        return m_NextState;
    }

    /// <summary>
    /// State reads Enter only once the running hook has finished, and it already does so inside
    /// after.
    /// </summary>
    internal void Enter()
    {
        m_Enter?.before();
        m_Enter?.running();
        m_statestate = FSMStateState.Enter;
        m_Enter?.after();
    }

    /// <summary>
    /// Unlike Enter, Update marks the state before running, so the running hook already sees
    /// Update.
    /// </summary>
    internal void Update()
    {
        m_Update?.before();
        m_statestate = FSMStateState.Update;
        m_Update?.running();
        m_Update?.after();
    }

    internal void Exit()
    {
        m_Exit?.before();
        m_Exit?.running();
        m_Exit?.after();
        // really last state
        m_statestate = FSMStateState.Exit;
    }

    private Func<bool> quitCondition;

    internal bool isDone()
    {
        // A missing condition counts as done at once.
        return quitCondition == null || quitCondition();
    }

    public override string ToString()
    {
        return string.Format("State - {0} -> {1}", this.m_State, m_NextState);
    }
}
