/*
 * Progress window for video rendering. It shows a slider, a status line with elapsed and estimated
 * remaining time, and cancel and OK buttons that report the outcome through onFinished, followed
 * by onCancelClick or onDoneClick. Start publishes the live instance in the static instance
 * property, and OnDestroy clears it. Active and Deactive also toggle the separate videoMask
 * object.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class VideoOutputProgressWindow : IVisionWindow
{
    public System.Action onCancelClick;
    public System.Action onDoneClick;
    public System.Action<bool> onFinished;

    [SerializeField] private Slider progressSlider;
    [SerializeField] private Button cancelButton;
    [SerializeField] private Button okButton;

    [SerializeField] private Text logText;

    [SerializeField] GameObject videoMask;
    public static VideoOutputProgressWindow instance { get; private set; }
    public static DateTime StartTime { get; internal set; }

    protected override void Start()
    {
        base.Start();

        cancelButton?.onClick.AddListener(Cancel);
        okButton?.onClick.AddListener(Finish);
        instance = this;

        // Starts hidden, but Start has already published instance, so callers can still reach the
        // window to show it.
        Deactive();
    }

    private void OnDestroy()
    {
        instance = null;
    }

    public override void Deactive()
    {
        base.Deactive();
        videoMask?.gameObject.SetActive(false);
    }

    public override void Active()
    {
        base.Active();

        videoMask?.gameObject.SetActive(true);
    }

    private void Finish()
    {
        // In both Finish and Cancel, onFinished fires before the button-specific callback.
        doneWith(true);
        onDoneClick?.Invoke();

    }

    private void Cancel()
    {
        doneWith(false);
        onCancelClick?.Invoke();
    }

    private void doneWith(bool value)
    {
        onFinished?.Invoke(value);
    }
     
    public void UpdateState(bool isdone)
    {
        // Exactly one of the two buttons is visible: cancel while running, OK once done.
        cancelButton.gameObject.SetActive(!isdone);
        okButton.gameObject.SetActive(isdone);
    }

    public void UpdateText(string txt)
    {
        logText.text = txt;
    }

    public void UpdateTextColor(Color color)
    {
        logText.color = color;
    }

    public void UpdateProgress(float progress,bool clamp = true)
    {
        if (clamp) { progress = Mathf.Clamp01(progress); }

        progressSlider.value = progress;
    }

    public void UpdateValue()
    {

        var time = Player.Time.time;
        var max = Player.CaptureMaxLength;
        // Progress is the elapsed player time divided by CaptureMaxLength, then clamped to the
        // range 0 to 1.
        UpdateProgress(time / max);
        var exist = DateTime.Now - StartTime;

        // Remaining time is extrapolated linearly from the slider value: 60 s elapsed at 25% gives
        // 60 / 0.25 - 60 = 180 s, shown as 3 minutes 0 seconds.
        UpdateText("视频渲染中, 请稍候 (" + (progressSlider.value * 100).ToString("0.0") + "%)" + " 耗时"
            + GetTimeString(exist) + ",预计剩余:<color=red>" + GetTimeString((int)(exist.TotalSeconds / progressSlider.value - exist.TotalSeconds)) + "</color>");
    }

    private string GetTimeString(int sec)
    {
        // Only 0 to 7200 seconds is formatted, and anything else prints a placeholder. For
        // example, 125 gives 2 minutes 5 seconds, while 45 shows seconds only.
        if (sec >= 0 && sec <= 3600 * 2 )
        {
            int min = sec / 60; sec %= 60;
            if (min > 0)
            {
                return string.Format( "{0}分{1}秒", min, sec);
            }
            else
            {
                return string.Format("{0}秒", sec);
            }
        }
        else
        {
            return "--:--";
        }
    }
    private string GetTimeString(TimeSpan ts)
    {
        // Fractional seconds are dropped by the cast before formatting.
        int seconds = (int)ts.TotalSeconds;
        return GetTimeString(seconds);
    }
}
