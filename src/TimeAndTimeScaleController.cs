/*
 * Binds the timeline length and time-scale controls to the shared Player state and relays changes
 * through the MVC facade. Start registers the mediator under a numbered name, wires the buttons,
 * slider and input field, and registers with Player. FixedUpdate then keeps the field text and
 * slider in step with Player, and rebroadcasts when the static MaxTimeHasChanged flag is raised.
 * Typed lengths are parsed from seconds, m:s or h:m:s text into Player.CaptureMaxLength. Incoming
 * TimeDetailChanged notifications or Seek calls format the current time and call
 * Player.ManualSeek.
 */
using System.Collections.Generic;
using System.Text;
using TalbevikCor.MVC.Core;
using TalbevikCor.Unity.Common;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class TimeAndTimeScaleController : MonoBehaviour, TalbevikCor.MVC.Interfaces.IMediator, IPlayableObject
{
    public Text currentTimeText;
    public Text totalTimeText;
    public InputField TimeTextInputfield;
    public Button reduceTime, addTime;
    public Slider timeScaleSlider;

    public Button ZoomInMost;
    public Button ZoomOffMost;

    private bool m_LockTimeText;

    /// <summary>
    /// Length in seconds stored on Player.CaptureMaxLength; every set, even to the same value,
    /// reformats the field, sends ChangeMaxTime and ChangeTimeRulerScale, and re-seeks Player to
    /// its current time.
    /// </summary>
    public int MaxTime
    {
        get
        {
            return Player.CaptureMaxLength;
        }

        set
        {
            Player.CaptureMaxLength = value;
            onMaxTimeChanged();
        }
    }

    private void Start()
    {
        // The static counter gives each instance a distinct name, e.g.
        // TimeAndTimeScaleController_0 for the first.
        mediatorName = string.Format("TimeAndTimeScaleController_{0}", mediatorIndex++);
        TalbevikCor.MVC.Core.Facade.instance.RegisterMediator(this);
        RegisterEvent();
        // player registe.
        Player.RegisterObject(this);
        currentTimeText.supportRichText = true;

        timeScaleSlider.value = Player.EditorTimeScale;
    }

    /// <summary>
    /// Other code in the assembly raises this to request one rebroadcast; FixedUpdate runs
    /// onMaxTimeChanged once and clears it.
    /// </summary>
    public static bool MaxTimeHasChanged { get; internal set; }

    /// <summary>
    /// Starts at -1 so the first FixedUpdate normally sees a difference and pushes the length
    /// through the setter.
    /// </summary>
    private int updatedMaxTime  =-1;
    private void FixedUpdate()
    {
        // Skipped while the user is typing, so the reformatted text does not overwrite the edit in
        // progress.
        if (!TimeTextInputfield.isFocused)
        {
            if (updatedMaxTime != MaxTime)
            {
                // The self-assignment runs the setter for its side effects; the cached value then
                // stops repeats until Player's length changes elsewhere.
                updatedMaxTime = MaxTime = MaxTime;
            }
        }

        if (MaxTimeHasChanged)
        {
            onMaxTimeChanged();
            MaxTimeHasChanged = false;
        }
        TimescaleCheck();
    }



    /// <summary>
    /// Pulls the slider back to Player.EditorTimeScale when something else changed it; changing the
    /// slider value fires onSetTimeScaleBySlider, which writes the same value back and resends
    /// ChangeTimeRulerScale.
    /// </summary>
    private void TimescaleCheck()
    {
        if (Player.EditorTimeScale != timeScaleSlider.value)
        {
            timeScaleSlider.value = Player.EditorTimeScale;
        }
    }

    private void RegisterEvent()
    {

        ZoomInMost.onClick.AddListener(() => { timeScaleSlider.value = 0; });
        ZoomOffMost.onClick.AddListener(() => { timeScaleSlider.value = 1; });
        timeScaleSlider.onValueChanged.AddListener(onSetTimeScaleBySlider);
        // If the slider was not already at 1, this fires the listener added above and sets
        // Player.EditorTimeScale to 1.
        timeScaleSlider.value = 1;

        addTime.onClick.AddListener(() =>
        {
            this.MaxTime++;
        });

        reduceTime.onClick.AddListener(() =>
        {
            this.MaxTime--;
        });

        TimeTextInputfield.onValueChanged.AddListener(limitedInputFieldsValues);
        TimeTextInputfield.onEndEdit.AddListener(SubmitTimeInputField);
    }

    /// <summary>
    /// While EditorUtil.isVideoRendering is set, only the output progress window is refreshed;
    /// otherwise the time text is updated and Player is seeked.
    /// </summary>
    public void Seek(float time)
    {
        if (!EditorUtil.isVideoRendering) OnSetTimeDetail(time);
        else VideoOutputProgressWindow.instance?.UpdateValue();
    }

    /// <summary>
    /// Unparseable text, including an empty string, logs an error and leaves the length unchanged.
    /// Plain seconds are clamped to 1..65535, e.g. "0" gives 1 and "70000" gives 65535; "2:30"
    /// gives 150 and "1:02:03" gives 3723, and colon forms are not clamped.
    /// </summary>
    private void SubmitTimeInputField(string arg0)
    {
        int max = 0;
        if (!arg0.Contains(":"))
        {
            int seconds;
            if (int.TryParse(arg0, out seconds))
            {
                max = seconds;
                if (max < 1)
                {
                    max = 1;
                }
                if (max > ushort.MaxValue)
                {
                    max = ushort.MaxValue;
                }
            }
            else
            {
                Debug.LogError("error time string" + arg0);
                return;
            }
        }
        else
        {
            string[] parts = arg0.Split(new char[]
            {
            ':'
            });

            if (parts.Length == 2)
            {
                int minutes;
                int seconds;
                if (int.TryParse(parts[0], out minutes) && int.TryParse(parts[1], out seconds))
                {
                    max = minutes * 60 + seconds;
                }
                else
                {
                    Debug.LogErrorFormat("Unable parse {0} , {1} ", parts[0], parts[1]);
                    return;
                }
            }
            else if (arg0.Length >= 3)
            {
                int hours;
                int minutes;
                int seconds;
                if (int.TryParse(parts[0], out hours) && int.TryParse(parts[1], out minutes) && int.TryParse(parts[2], out seconds))
                {
                    max = minutes * 60 + seconds + hours * 60 * 60;
                }
                else
                {
                    Debug.LogErrorFormat("Unable parse {0} , {1} , {2} ", parts[0], parts[1], parts[2]);
                    return;
                }
            }
            else
            {
                Debug.LogError("error time string" + arg0);
                return;
            }
        }
        // Only a successfully parsed value reaches this point and is assigned.
        MaxTime = max;
    }

    /// <summary>
    /// Matches any character that is not a digit or colon.
    /// </summary>
    const string pattern = @"[^0123456789:]";
    bool isInfManaged = false;
    /// <summary>
    /// Turns '.', ',' and ';' into ':' and drops every other non-digit, e.g. "1.30s" becomes
    /// "1:30". Setting the text re-enters this handler through onValueChanged, and isInfManaged
    /// makes that nested call return early.
    /// </summary>
    private void limitedInputFieldsValues(string arg0)
    {
        arg0 = System.Text.RegularExpressions.Regex.Replace(arg0, @"[.,;]", ":");
        if (isInfManaged) return;
        isInfManaged = true;
        TimeTextInputfield.text = System.Text.RegularExpressions.Regex.Replace(arg0, pattern, string.Empty);
        isInfManaged = false;
    }

    private void onMaxTimeChanged()
    {
        int totalTime = this.MaxTime;
        TimeTextInputfield.text = GetTimeString(totalTime);
        SendNotification("ChangeMaxTime", MaxTime);
        SendNotification("ChangeTimeRulerScale", Player.EditorTimeScale);
        Player.Seek(Player.Time.time);
    }

    /// <summary>
    /// Formats seconds as hh:mm:ss with each part at least two digits and hours not wrapped, e.g.
    /// 3723 gives 01:02:03 and -65 gives -00:01:05.
    /// </summary>
    static internal string GetTimeString(int sec)
    {
        // Pads single digits with a leading zero and turns negatives into 00.
        System.Func<int, string> funcXnum = value =>
        {
            if (value < 0) value = 0;
            if (value > 9) return "" + value;
            return "0" + value;
        };
        StringBuilder sb = new StringBuilder();
        if (sec < 0)
        {
            sb.Append('-');
            sec = -sec;
        }
        int hour = sec / 60 / 60;
        int minute = sec / 60 % 60;
        int second = sec % 60;
        sb.Append(funcXnum(hour));
        sb.Append(':');
        sb.Append(funcXnum(minute));
        sb.Append(':');
        sb.Append(funcXnum(second));
        return sb.ToString();
    }

    private void onSetTimeScaleBySlider(float arg0)
    {
        Player.EditorTimeScale = arg0;
        SendNotification("ChangeTimeRulerScale", arg0);
    }

    /// <summary>
    /// Only TimeDetailChanged is handled, and HandleNotification casts its data to float, so
    /// senders must pass a boxed float.
    /// </summary>
    public string[] listNotificationInterests()
    {
        return new string[] {
         "TimeDetailChanged"
        };
    }


    public void HandleNotification(TalbevikCor.MVC.Patterns.Notification notification)
    {
        switch (notification.name)
        {
            case "TimeDetailChanged":
                OnSetTimeDetail((float)notification.data);
                break;
        }
    }
    /// <summary>
    /// m_LockTimeText makes any nested call made while this method runs return at once.
    /// </summary>
    private void OnSetTimeDetail(float datetime)
    {
        if (m_LockTimeText) return;
        m_LockTimeText = true;
        if (datetime < 0) datetime = 0;
        // Whole seconds come from GetTimeString; the fraction is multiplied by 0.6 and shown
        // without its leading zero, e.g. 65.5 gives 00:01:05 followed by .30 in small grey text
        // before the slash.
        string str1 = GetTimeString((int)datetime) + "<color=#aaa><size=11>" + (datetime % 1 * 0.6f).ToString("0.00").Remove(0, 1) + "</size> /</color>";
        currentTimeText.text = str1;
        // The total label copies the input field text instead of recomputing it from MaxTime.
        totalTimeText.text = TimeTextInputfield.text;
        Player.ManualSeek(datetime);
        m_LockTimeText = false;

    }

    public string mediatorName { get; set; }

    static int mediatorIndex = 0;

    public void SendNotification(string name, object data)
    {
        Facade.instance.SendNotification(name, data);
    }

    public void Prepare()
    {
    }

    public void QuitPlay()
    {
    }
}
