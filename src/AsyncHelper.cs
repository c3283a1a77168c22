/*
 * Runs a coroutine from static code by creating a temporary GameObject whose hidden MonoBehaviour
 * starts it, calls the optional callback when it completes, then destroys that GameObject.
 */
using System.Collections;
using UnityEngine;

public static class AsyncHelper
{
    class _coroutineHelper : MonoBehaviour
    {
        void Start()
        {
            DontDestroyOnLoad(gameObject);
        }

        public void Run(IEnumerator coroutine, System.Action onfinished = null)
        {
            StartCoroutine(_runner(coroutine, onfinished));
        }

        IEnumerator _runner(IEnumerator coroutine, System.Action onfinished = null)
        {
            // Yielding the IEnumerator nests it, so the runner resumes only after it finishes.
            yield return coroutine;

            if (onfinished != null)
                onfinished();

            Destroy(gameObject);
        }
    }

    public static void Run(IEnumerator coroutine, System.Action onfinished = null)
    {
        var go = new GameObject("run coroutine");

        var ch = go.AddComponent<_coroutineHelper>();
        ch.Run(coroutine, onfinished);
    }
}
