/*
 * The single clip view of a TTS audio lane: it wraps a TTSAudioClip sample, shows its text, and
 * offers volume, speech rate, preview and re-voice controls in the properties panel. The setters
 * write both to the parent's live audio source and to the sample, and bump its version. Re-voicing
 * sends a TTS mix request; once the result is ready, it goes to the parent's renewAudio at the
 * clip's current start. SetParent must run before any property is used, since the properties read
 * the parent's audio source.
 */
using TalbevikCor.Unity;
using Evravel.TTS.Data.Response;
using Evravel.TTS.Data.Task;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;


public class Timeline_SubtitleAudioClip : TimelineEditorable_Clip, IRecyclable
{
    [SerializeField]
    Text txtcomponent;
    TTSAudioClip audioSample;
    Timeline_SubtitleAudio parent;
    /// <summary>
    /// Shared by every clip, so ReloadTTS requests wait and run one at a time.
    /// </summary>
    static bool isBusy;

    TTSMixerResult ttsResult;

    /// <summary>
    /// Resizing is off; the clip length follows the audio length and the speech rate.
    /// </summary>
    public override bool CanResize { get { return false; } }
    public override ClipRange Clip { get { return AudioSample; } }

    public override void Delete()
    {
        parent.Delete();
    }

    /// <summary>
    /// The range limits are 0.01 to 1 for volume and 0.1 to 2.5 for speech rate.
    /// </summary>
    public override IProperty[] GetProperties()
    {

        return new IProperty[] {
            new GaldaNix_Range(getVolume,setVolume,0.01f,1f)
                {
                    FieldName = "音量"
                },
            new GaldaNix_Range(getSpeechRate,setSpeechRate,0.1f,2.5f)
                {
                    FieldName = "语速"
                },
            new GaldaNix_AudioClip(parent.vAudioSource)
                {
                    FieldName = AudioSample.content
                },
            new GaldaNix_Button(reconfigTTSAndVioce)
                {
                    FieldName = "修改",
                    ButtonText = "修改配音"
                },
            new GaldaNix_AudioClipInfo(parent.vAudioSource)
        };
    }
    VisionAudioSource audioSource { get { return parent.vAudioSource; } }

    private float getSpeechRate()
    {
        return audioSource.Pitch;
    }

    /// <summary>
    /// Speech rate is the source pitch, and the clip end is recomputed from it: a 5 s source at
    /// rate 2 ends 2.5 s after its start. The range floor of 0.1 keeps the divisor positive.
    /// </summary>
    private void setSpeechRate(float obj)
    {
        audioSource.Pitch = obj;
        var ppp = audioSource.Source.length / obj;
        AudioSample.end = AudioSample.start + ppp;
        AudioSample.pitch = obj;
        AudioSample.version++;

    }

    private void setVolume(float obj)
    {
        audioSource.Volume = obj;
        AudioSample.volume = obj;
        AudioSample.version++;
    }

    private float getVolume()
    {
        return audioSource.Volume;
    }

    void reconfigTTSAndVioce()
    {
        VisionGlobalCanvas.DisplayTTSWindow(reConfTTSWindowFinished, AudioSample.content);
    }


    internal void ReloadTTS()
    {

        if (EvravelLoginWindow.SigninedUser == null)
        {
            TalbevikDebug.LogError("需要先登录才能重新配置TTS");
            return;
        }

        CoroutineHelper.PushCoroutine(waitFreeToReCorver());
    }


    /// <summary>
    /// Waits one frame at a time until no other reload holds isBusy. It then reuses the config of a
    /// history record with the same text, or builds a fresh one from the TTS window. isBusy is
    /// released only in the ready callback or when an exception is thrown.
    /// </summary>
    IEnumerator waitFreeToReCorver()
    {
        while (isBusy)
        {
            yield return new WaitForEndOfFrame();
        }
        isBusy = true;

        try
        {

            TTSTaskConfiguration config = null;
            var text = AudioSample.content;
            TalbevikDebug.LogEditor("Begin Restore " + text, TalbevikDebugLogType.Normal_5);
            var record = TTSHistory.records.Find((rec) => { return string.Equals(rec.Config.text, text); });
            if (record == null)
            {
                config = VisionGlobalCanvas.TTSWindow.CreateConfig();
                config.text = text;
            }
            else
            {
                config = record.Config;
            }

            Action<ResponseTTSTask> mixcallback = delegate (ResponseTTSTask obj)
            {
                var result = TTSHelper.CreateResult(obj);
                result.Content = text;
                TTSHelper.Prepare(result);

                ttsResult = result;

                TTSHelper.GetReadyCallback(result, delegate
                {
                    VisionGlobalCanvas.TTSMixingTaskPanel.SetActive(false);

                    // Clip.start is read when the audio is ready, so a move made during mixing is
                    // kept.
                    parent.renewAudio(result, Clip.start);
                    TalbevikDebug.LogEditor("Success " + AudioSample.content, TalbevikDebugLogType.Normal_5);
                    isBusy = false;
                });


            };


            TTSHelper.BeginTTSMix(EvravelLoginWindow.SigninedUser.ID.ToString(), config, mixcallback);
        }
        catch (Exception e)
        {
            TalbevikDebug.LogError("failure " + AudioSample.content + string.Format("\n{0}", e));
            isBusy = false;
        }

    }

    /// <summary>
    /// Needs a signed-in user; otherwise it asks for login and stops. The result's text comes from
    /// the TTS window, not from the current sample.
    /// </summary>
    private void reConfTTSWindowFinished()
    {

        if (EvravelLoginWindow.SigninedUser == null)
        {
            EvravelLoginWindow.NeedsLogin();
            return;
        }


        VisionGlobalCanvas.TTSMixingTaskPanel.SetActive(true);
        VisionGlobalCanvas.TTSMixingTaskPanel.Log("语音合成中, 请稍后...");

        var config = VisionGlobalCanvas.TTSWindow.CreateConfig();


        Action<ResponseTTSTask> mixcallback = delegate (ResponseTTSTask obj)
        {
            var result = TTSHelper.CreateResult(obj);
            result.Content = VisionGlobalCanvas.TTSWindow.GetText();
            TTSHelper.Prepare(result);
            ttsResult = result;




            TTSHelper.GetReadyCallback(result, delegate
            {
                VisionGlobalCanvas.TTSMixingTaskPanel.SetActive(false);
                parent.renewAudio(result, Clip.start);
                onClick();
            });


        };


        TTSHelper.BeginTTSMix(EvravelLoginWindow.SigninedUser.ID.ToString(),
                                                           config,
                                                           mixcallback);
    }



    /// <summary>
    /// Reads the dragged rectangle's start and end back into the sample, then redraws.
    /// </summary>
    public override void EditorEndEdit()
    {
        float start = GetRectReferenceStart();
        float end = GetRectReferenceEnd();
        Clip.start = start;
        Clip.end = end;
        Refresh();
    }

    internal void SetParent(Timeline_SubtitleAudio parent)
    {
        this.parent = parent;
    }

    #region common


    /// <summary>
    /// Reads the audioSample field directly, so a reference must be set first.
    /// </summary>
    internal void Refresh()
    {
        txtcomponent.text = audioSample.content;

        SetClip(Clip);
    }




    /// <summary>
    /// A null clip is logged and ignored, and the previous sample stays in place.
    /// </summary>
    internal void SetReference(TTSAudioClip clip)
    {
        if (clip == null)
        {
            TalbevikDebug.LogError("无法将空白的配置内容应用再此项目上.");
            return;
        }
        audioSample = clip;
        Refresh();
    }

    /// <summary>
    /// Creates an empty sample on first read, so callers never get null.
    /// </summary>
    internal TTSAudioClip AudioSample
    {
        get
        {


            if (audioSample == null)
            {
                audioSample = new TTSAudioClip();
            }

            return audioSample;
        }
    }
    #endregion
}
