using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TalbevikCor.Unity
{
    /// <summary>
    /// 在 Unity 的帧循环上调度协程与任务. 首次使用时在场景里建一个常驻的宿主物体.
    /// PushJob 与 DoInLater 可以在任何线程调用, 任务在主线程的下一帧执行.
    /// </summary>
    public class CoroutineHelper : MonoBehaviour
    {
        static CoroutineHelper s_Instance;
        static readonly Queue<Action> s_Jobs = new Queue<Action>();
        readonly Dictionary<IEnumerator, Coroutine> m_Running = new Dictionary<IEnumerator, Coroutine>();

        static CoroutineHelper Instance
        {
            get
            {
                if (s_Instance == null)
                {
                    GameObject host = new GameObject("CoroutineHelper");
                    DontDestroyOnLoad(host);
                    s_Instance = host.AddComponent<CoroutineHelper>();
                }
                return s_Instance;
            }
        }

        /// <summary>
        /// 开始一个协程, 返回同一个迭代器, 之后可用 Kill 停止它.
        /// </summary>
        public static IEnumerator PushCoroutine(IEnumerator routine)
        {
            if (routine == null)
            {
                return null;
            }
            CoroutineHelper helper = Instance;
            helper.m_Running[routine] = helper.StartCoroutine(helper.track(routine));
            return routine;
        }

        public static void Run(IEnumerator routine)
        {
            PushCoroutine(routine);
        }

        /// <summary>
        /// 停止由 PushCoroutine 开始的协程; 已经结束或未知的迭代器被忽略.
        /// </summary>
        public static void Kill(IEnumerator routine)
        {
            if (routine == null || s_Instance == null)
            {
                return;
            }
            Coroutine coroutine;
            if (s_Instance.m_Running.TryGetValue(routine, out coroutine))
            {
                s_Instance.m_Running.Remove(routine);
                s_Instance.StopCoroutine(coroutine);
            }
        }

        /// <summary>
        /// 放入任务队列, 在主线程的下一帧按放入的顺序执行 (可从工作线程调用).
        /// </summary>
        public static void PushJob(Action job)
        {
            if (job == null)
            {
                return;
            }
            lock (s_Jobs)
            {
                s_Jobs.Enqueue(job);
            }
            if (ReferenceEquals(s_Instance, null))
            {
                // 第一次调用应在主线程: 宿主在这里建好.
                _ = Instance;
            }
        }

        /// <summary>
        /// delay 秒之后在主线程执行 action.
        /// </summary>
        public static void DoInLater(Action action, float delay)
        {
            if (action == null)
            {
                return;
            }
            PushJob(() => Instance.StartCoroutine(later(action, delay)));
        }

        /// <summary>
        /// 每帧调用 onProgress, 直到 operation 完成.
        /// </summary>
        public static void Watch(AsyncOperation operation, Action onProgress)
        {
            if (operation == null || onProgress == null)
            {
                return;
            }
            PushCoroutine(watch(operation, onProgress));
        }

        static IEnumerator later(Action action, float delay)
        {
            yield return new WaitForSeconds(delay);
            action();
        }

        static IEnumerator watch(AsyncOperation operation, Action onProgress)
        {
            while (!operation.isDone)
            {
                onProgress();
                yield return null;
            }
        }

        IEnumerator track(IEnumerator routine)
        {
            yield return routine;
            m_Running.Remove(routine);
        }

        void Update()
        {
            // 只执行这一帧开始时已在队列里的任务; 任务里再放入的留到下一帧.
            Action[] jobs;
            lock (s_Jobs)
            {
                if (s_Jobs.Count == 0)
                {
                    return;
                }
                jobs = s_Jobs.ToArray();
                s_Jobs.Clear();
            }
            foreach (Action job in jobs)
            {
                try
                {
                    job();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }
    }
}
