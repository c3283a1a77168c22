// Stand-in for Unity's engine (UnityEngine): Coroutine and the yield instructions a coroutine waits on.
// EngineLoop resumes a coroutine after Update (null, WaitForSeconds, custom instructions, AsyncOperation,
// another Coroutine) or at the end of the frame (WaitForEndOfFrame); a nested IEnumerator runs in place.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        object m_Waiting;
        float m_WaitUntil;
        int m_YieldFrame;
        internal bool m_Done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            m_Owner = owner;
            m_Stack.Push(routine);
        }

        internal void Stop()
        {
            if (m_Done) return;
            m_Done = true;
            m_Owner.m_Coroutines.Remove(this);
        }

        // whether what the coroutine waits on is over
        internal bool Ready(bool endOfFrame)
        {
            if (m_Done) return false;
            if (!endOfFrame && Time.frameCount <= m_YieldFrame) return false;
            switch (m_Waiting)
            {
                case WaitForEndOfFrame _: return endOfFrame;
                case WaitForSeconds _: return !endOfFrame && Time.time >= m_WaitUntil;
                case CustomYieldInstruction custom: return !endOfFrame && !KeepWaiting(custom);
                case AsyncOperation op: return !endOfFrame && op.isDone;
                case Coroutine other: return !endOfFrame && other.m_Done;
                default: return !endOfFrame;
            }
        }

        bool KeepWaiting(CustomYieldInstruction custom)
        {
            try
            {
                return custom.keepWaiting;
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Stop();
                return true;
            }
        }

        // runs the coroutine up to its next yield
        internal void Step()
        {
            while (!m_Done)
            {
                if (!Object.IsAlive(m_Owner)) { Stop(); return; }
                var top = m_Stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    Stop();
                    return;
                }
                if (m_Done) return;
                if (!moved)
                {
                    m_Stack.Pop();
                    if (m_Stack.Count == 0) { Stop(); return; }
                    continue;
                }
                var current = top.Current;
                m_YieldFrame = Time.frameCount;
                if (current is IEnumerator nested && !(current is CustomYieldInstruction))
                {
                    m_Stack.Push(nested);
                    continue;
                }
                if (current is CustomYieldInstruction custom && !KeepWaiting(custom) && !m_Done)
                {
                    // an instruction already over still costs a frame in Unity
                    m_Waiting = null;
                    return;
                }
                m_Waiting = current;
                if (current is WaitForSeconds wait) m_WaitUntil = Time.time + wait.m_Seconds;
                return;
            }
        }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;

        public WaitForSeconds(float seconds)
        {
            m_Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }

        public object Current => null;

        public bool MoveNext() => keepWaiting;

        public virtual void Reset() { }
    }

    // an operation that ends later (loading, a web request, ...): whoever runs it calls Complete or answers PollDone
    public class AsyncOperation : YieldInstruction
    {
        /// <summary>
        /// Unity's AsyncOperation also has allowSceneActivation and priority; this stub has
        /// neither.
        /// </summary>
        bool m_IsDone;
        float m_Progress;
        Action<AsyncOperation> m_Completed;

        public bool isDone
        {
            get
            {
                if (!m_IsDone && PollDone()) Complete();
                return m_IsDone;
            }
        }

        public float progress
        {
            get => isDone ? 1f : m_Progress;
            internal set => m_Progress = value;
        }

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (isDone) value?.Invoke(this);
                else m_Completed += value;
            }
            remove => m_Completed -= value;
        }

        // for operations that find out by themselves whether they are over
        internal virtual bool PollDone() => false;

        internal void Complete()
        {
            if (m_IsDone) return;
            m_IsDone = true;
            m_Progress = 1f;
            var handlers = m_Completed;
            m_Completed = null;
            try
            {
                handlers?.Invoke(this);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }
    }
}
