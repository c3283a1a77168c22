/*
 * Shows an editable start and end time for an audio clip in a Unity UI panel and reports the
 * chosen range to listeners. Start adds an AudioSource, wires the buttons, records the instance in
 * the static field and hides the panel. Callers set times with SetStartTime and SetEndTime, and
 * the labels refresh when EditAudioClip runs. Submit raises OnSubmitClipRange with start and end
 * and hides the panel, while Cancel and Close only hide it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;

public class AudioClipDetailsEditorWindow : MonoBehaviour
{
    /// <summary>
    /// Set in Start and cleared in OnDestroy, so it refers to the most recently started instance.
    /// </summary>
    static AudioClipDetailsEditorWindow singleton;

    /// <summary>
    /// A concrete subclass is needed because the generic two-float UnityEvent cannot be created
    /// directly here.
    /// </summary>
    private class UnityRangeEvent : UnityEvent<float, float> { }

    /// <summary>
    /// start,end
    /// </summary>
    public UnityEvent<float, float> OnSubmitClipRange = new UnityRangeEvent();

    [SerializeField] private Text startTimeText;
    [SerializeField] private Text endTimeText;
    [SerializeField] private Text durationTimeText;
    [SerializeField] private Button PlayButton, PuaseButton, CancelButton, SubmitButton;
    [SerializeField] private Button CloseButton;

    AudioClip currentEdit;


    AudioSource source;

    private void Start()
    {
        source = gameObject.AddComponent<AudioSource>();
        RegisterEvent();

        singleton = this;

        gameObject.SetActive(false);
    }


    private void OnDestroy()
    {
        singleton = null;
    }

    private void RegisterEvent()
    {
        //绑定独立于其他对象的事件
        //绑定关闭事件
        CloseButton.onClick.AddListener(CloseWindow);
        //绑定播放事件
        PlayButton.onClick.AddListener(TryPlayAudioWithThisClip);

        //绑定暂停
        PuaseButton.onClick.AddListener(TryPausePlayer);

        //绑定取消操作
        CancelButton.onClick.AddListener(CloseWindow);

        //绑定提交操作
        SubmitButton.onClick.AddListener(SubmitValuesAndCloseWindow);
    }

    private void SubmitValuesAndCloseWindow()
    {
        OnSubmitClipRange?.Invoke(startTime, endTime);
        CloseWindow();
    }
    private void CloseWindow()
    {
        gameObject.SetActive(false);
    }

    private void TryPausePlayer()
    {

    }

    private void TryPlayAudioWithThisClip()
    {
        TalbevikDebug.NotImplementedException();
    }


    /// <summary>
    /// The range is stored as start plus duration, and the end time is always derived from them.
    /// </summary>
    float startTime = 0;
    float duration = 0;
    /// <summary>
    /// override current end time so that the durations are same,use this when editing start time
    /// </summary>
    private float endTime
    {
        get
        {
            return startTime + duration;
        }
        set
        {
            // Example: with start 5, setting 3 gives duration -2, which is clamped to 0, so end
            // equals start.
            duration = value - startTime;
            if (duration < 0)
            {
                //error startbigger
                duration = 0;
            }
        }
    }

    /// <summary>
    /// Any duration of zero or less, including the default -1, keeps the old duration, so moving
    /// the start shifts the end by the same amount.
    /// </summary>
    public void SetStartTime(float value, float duration = -1)
    {
        startTime = value;

        if (duration > 0)
        {
            this.duration = duration;
        }

    }
    public void SetEndTime(float va)
    {
        endTime = va;
    }

    public void EditAudioClip(AudioClip clip)
    {
        currentEdit = clip;
        UpdatePaneldetails();
    }


    private void UpdatePaneldetails()
    {
        startTimeText.text = string.Format("起点 ：{0}", GetTimeString(startTime));
        endTimeText.text = string.Format("终点 ：{0}", GetTimeString(endTime));
        durationTimeText.text = string.Format("时长 ：{0}", GetTimeString(duration));
    }

    private string GetTimeString(float detail)
    {
        // Example: 75.25 gives min 1, sec 15 and ms 250, formatted as "01:15:250", while 60 gives
        // "01:00".
        int min = (int)(detail / 60);
        int sec = (int)(detail % 60);
        int ms = (int)((detail % 1) * 1000);
        string result;
        result = string.Format("{0}:{1}", getmstring(min), getmstring(sec));
        if (ms == 0)
        {
            return result;
        }
        else
        {
            return string.Format("{0}:{1}", result, ms);
        }
    }

    private string getmstring(int value)
    {
        if (value <= 9)
        {
            return "0" + value;
        }
        else
        {
            return value.ToString();
        }
    }
}
