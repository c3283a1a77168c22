/*
 * Runs text-to-speech jobs and plays their audio through coroutines. BeginTTSMix gets a token and
 * creates a task on worker threads, checking a flag each frame until each call returns. It then
 * polls the task state once a second until it reads "Completed", records the configuration in
 * TTSHistory and passes the result to the caller. GetReadyAsync downloads a result's audio URL to
 * a local file, waits for that file to be non-empty, loads it as an AudioClip and then runs a next
 * step, such as playback on a persistent AudioSource created on first use.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading.Tasks;
using UnityEngine;
using Evravel.TTS;
using Evravel.TTS.Data;
using Evravel.TTS.Data.Response;
using Evravel.TTS.Data.Task;
using System;

public class TTSHelper
{
    /// <summary>
    /// The hidden player object, created by the first playback and kept across scene loads.
    /// </summary>
    private static ttsHelperBehaviour Component;

    internal static void BeginTTSMix(string uid, TTSTaskConfiguration conf, Action<ResponseTTSTask> callback)
    {
        TalbevikCor.Unity.CoroutineHelper.PushCoroutine(beginTTSMixAsync(uid, conf, callback));
    }

    private static IEnumerator beginTTSMixAsync(string uid, TTSTaskConfiguration conf, Action<ResponseTTSTask> callback)
    {
        yield return null;
        var response = (Evravel.TTS.Data.token.ResponseToken)null;

        // The worker thread sets this flag and the coroutine reads it; it is reset before the
        // second call reuses it.
        var continueOperate = false;
        Task.Run(()=>{
            response = EvravelUtil.GetToken(uid, (sid) =>
            {
            });
            continueOperate = true;
        });


        while (!continueOperate)
        {
            yield return new WaitForEndOfFrame();
        }
        continueOperate = false;
        var token = response.data.token;

        // A millisecond Unix timestamp, sent as a string with the task request.
        var ts = EvravelUtil.ComputeTimeTick_ms_Unix().ToString();

        var previewPost = (ResponseTTSTaskResult)null;

        Task.Run(() =>
        {
            previewPost = EvravelTTSUtil.CreateTTSTask(conf, ts, token);
            continueOperate = true;
        });

        while (!continueOperate)
        {
            yield return new WaitForEndOfFrame();
        }

        // Wraps the caller's callback, so TTSHistory stores the configuration before the caller
        // sees the result.
        Action<ResponseTTSTask> callback_modify = delegate (ResponseTTSTask tskresponse)
        {
            TTSHistory.Record(conf, previewPost, tskresponse);
            callback.Invoke(tskresponse);
        };

        yield return waitTaskFinished(previewPost, callback_modify, token);
    }

    /// <summary>
    /// Plays without downloading or loading anything, so sound comes only if ttsResult.Audio is
    /// already set.
    /// </summary>
    internal static void Speck(TTSMixerResult ttsResult)
    {
        TalbevikCor.Unity.CoroutineHelper.PushCoroutine(PlayWhenReadyAsync(ttsResult));
    }

    private static IEnumerator waitTaskFinished(ResponseTTSTaskResult tsk, Action<ResponseTTSTask> callback, string token)
    {
        yield return null;
        var taskFinished = false;
        var hasError = false;
        ResponseTTSTask result = null;
        // A null task, or a code that is not exactly "OK", skips polling and goes straight to the
        // error panel.
        if (tsk == null)
        {
            TalbevikDebug.LogError("未能成功创建会话, 无法合成语音");
            taskFinished = true;
            hasError = true;
        }

        if (tsk != null && !string.Equals(tsk.code, "OK"))
        {
            taskFinished = true;
            hasError = true;
            TalbevikDebug.LogError("TTS:Failure, " + tsk.msg);
        }

        while (false == taskFinished)
        {
            // Each pass starts one state query on a worker thread and then waits one second. The
            // loop ends once a query reads "Completed" or throws.
            Task.Run(() =>
            {
                try
                {
                    result = EvravelTTSUtil.QueryTaskState(tsk.data.taskId, EvravelUtil.ComputeTimeTick_ms_Unix().ToString(), token);
                    taskFinished = result.data.status == "Completed";
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                    hasError = true;
                    taskFinished = true;
                }
            });
            yield return new WaitForSeconds(1f);
        }
        if (!hasError)
        {
            callback?.Invoke(result);
        }
        else
        {
            // Shows the error on the mixing panel; confirming it shows a message box and hides the
            // panel, and the caller's callback is not invoked.
            VisionGlobalCanvas.TTSMixingTaskPanel.Error("检测音频合成出错, 原因是 '" + tsk?.msg + "'", (comfirm) =>
            {
                MessageBox.Show("失败,请稍后重试", "通知", null);
                TalbevikDebug.LogEditor("请稍后重试", TalbevikDebugLogType.Normal_7);
                VisionGlobalCanvas.TTSMixingTaskPanel.SetActive(false);
            });
        }
    }

    internal static void PlayWhenReady(TTSMixerResult res)
    {
        // Chains the two steps: GetReadyAsync finishes the download and loads the clip, then
        // PlayWhenReadyAsync plays it.
        TalbevikCor.Unity.CoroutineHelper.PushCoroutine(GetReadyAsync(res, PlayWhenReadyAsync(res)));
    }

    internal static void GetReadyCallback(TTSMixerResult res, Action callback)
    {
        TalbevikCor.Unity.CoroutineHelper.PushCoroutine(GetReadyAsync(res, asyncCallback(callback)));
    }

    private static IEnumerator asyncCallback(Action toinvoke)
    {
        // Waits until the end of the current frame before invoking the callback.
        yield return new WaitForEndOfFrame();
        toinvoke.Invoke();
    }

    internal static TTSMixerResult CreateResult(ResponseTTSTask obj, string content)
    {
        var res = CreateResult(obj);
        res.Content = content;
        return res;
    }

    internal static TTSMixerResult CreateResult(ResponseTTSTask obj)
    {
        return new TTSMixerResult { Response = obj };
    }

    static IEnumerator GetReadyAsync(TTSMixerResult res, IEnumerator nextstep)
    {
        // Calls Prepare only when there is no local path yet, so a result that already has a file
        // is not downloaded again.
        if (string.IsNullOrEmpty(res.localFile))
        {
            Prepare(res);
        }

        // There is no timeout here: this waits until the file exists and holds at least one byte.
        while (false == res.isFileReady())
        {
            yield return new WaitForEndOfFrame();
        }


        // Skips loading when a clip is already attached. On a load error Audio stays null, the
        // next step still runs, and playback then does nothing.
        if (false == res.isAudioReady)
        {
            var file = new System.IO.FileInfo(res.localFile);
            yield return AudioClipUtil.LoadAudioYield("file://" + file.FullName, (clip) => { res.Audio = clip; }, (err) => { Debug.LogError(err); Debug.LogError(res.localFile); }, Vision.MovieDirector.Editor.Setting.DefaultTTSConfigFormatUnity);
        }


        yield return nextstep;
    }

    internal static void Prepare(TTSMixerResult res)
    {
        // For example, content "hi" and url "u" give the UID "hi|u", which GetSaveName turns into
        // the local save path.
        var uid = res.Content + "|" + res.url;
        var localSave = Global.Environment.GetSaveName(uid);
        res.UID = uid;
        res.localFile = localSave;

        // Starts the history watcher before the download, so it can see the file appear.
        TTSHistory.Record(res);
        TalbevikCor.Unity.CoroutineHelper.PushCoroutine(DownloadCenter.DownloadFileAsync(res.url, localSave));
    }

    static IEnumerator PlayWhenReadyAsync(TTSMixerResult res)
    {
        yield return checkTTSHelperAudioPlayer();

        // Plays only a loaded clip; the player stops its source first if it reports playing.
        if (res.isAudioReady)
        {
            Component.PlayOneShot(res.Audio);
        }
    }

    static IEnumerator checkTTSHelperAudioPlayer()
    {
        yield return null;
        if (!Component)
        {
            // A single GameObject is made and kept with DontDestroyOnLoad, and the static field
            // reuses it on later calls.
            var singel = new GameObject("[TTS Helper]");
            GameObject.DontDestroyOnLoad(singel);
            Component = singel.gameObject.AddComponent<ttsHelperBehaviour>();
            Component.Init();
        }
    }

    private class ttsHelperBehaviour : MonoBehaviour
    {
        private AudioSource audioSource;

        internal void Init()
        {
            this.audioSource = gameObject.AddComponent<AudioSource>();
        }

        internal void PlayOneShot(AudioClip audio)
        {
            if (audioSource.isPlaying)
            {
                audioSource.Stop();
            }

            this.audioSource.PlayOneShot(audio);
        }
    }
}
