/*
 * A single on-screen popup for editing a motion clip's run time or run speed. The static Enable
 * reaches the instance registered in Start, fills both fields and positions the popup, and a click
 * outside hides it. The fields show values with units and switch to decimal-only entry while the
 * user types. At the end of an edit they parse, clamp and write the value back. Setting one
 * quantity zeroes the other on the clip, so a clip holds either a length or a speed.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChannelPathKeySamplePropertiesPopup : UserHoveredObject
{ 
    /// <summary>
    /// Assigned in Start, so Enable does nothing until the popup has been active once; cleared
    /// again on destroy.
    /// </summary>
    private static ChannelPathKeySamplePropertiesPopup singleton = null;
    private static bool lockValues = false;


    public ChannelClip_MotivationClip Motion { get; private set; }
    [SerializeField]
    private Text pathLength;
    [SerializeField]
    private InputField RunTimeSpan;
    [SerializeField]
    private InputField RunSpeed;
    /// <summary>
    /// Set while an end-edit handler rewrites field text, so the onValueChanged listeners leave the
    /// content type at Standard.
    /// </summary>
    private bool blockinput = false;
    protected override void Start()
    {
        base.Start();
        RunTimeSpan.onValueChanged.AddListener(enableRuntimeSpanFloatCheck);
        RunSpeed.onValueChanged.AddListener(enableRuntimeSpeedFloatCheck);
        RunTimeSpan.onEndEdit.AddListener(verifyTimeSpanString);
        RunSpeed.onEndEdit.AddListener(verifyRunspeedString);
        singleton = this;
        disable();
    }

    private void OnDestroy()
    {
        singleton = null;
    }

    private void Update()
    {
        if (UserInputUtility.Click && !MouseOn)
        {
            disable();
        }
    }

    private void disable()
    {
        base.gameObject.SetActive(false);
    }

    public static void Enable(ChannelClip_MotivationClip motion,float positionY)
    {
        singleton?.enable(motion, positionY);
    }

    public void enable(ChannelClip_MotivationClip motion,float positionY)
    {
        Motion = motion;
        SetOn(positionY);
        UpdateValues();
    }

    private void UpdateValues()
    {
        // While lockValues is true, SetTimespan and SetSpeed leave Motion untouched. Standard
        // content type lets the unit suffix be shown, and "F" formatting prints 1.5 as "1.50 s"
        // with the culture's default decimal digits.
        lockValues = true;
        pathLength.text = "ERROR";
        RunTimeSpan.contentType = InputField.ContentType.Standard;
        RunSpeed.contentType = InputField.ContentType.Standard;
        RunTimeSpan.text = string.Format("{0} s", Motion.Length.ToString("F"));
        RunSpeed.text = string.Format("{0} m/s", Motion.Speed.ToString("F"));
        lockValues = false;
    }

    public void SetOn(float height)
    {
        // The popup is lifted 45 units above the given height, and its x follows
        // VAEditor.GetPointerWidth().
        height += 45f;
        base.gameObject.SetActive(true);
        float x = VAEditor.GetPointerWidth();
        var transform = base.transform as RectTransform;
        Vector2 anpos = transform.anchoredPosition;
        anpos.y = height;
        anpos.x = x;
        transform.anchoredPosition = anpos;
    }

    private void enableRuntimeSpeedFloatCheck(string arg0)
    {
        if (!blockinput)
        {
            RunSpeed.contentType = InputField.ContentType.DecimalNumber;
        }
    }

    private void enableRuntimeSpanFloatCheck(string arg0)
    {
        if (!blockinput)
        {
            RunTimeSpan.contentType = InputField.ContentType.DecimalNumber;
        }
    }

    private void verifyTimeSpanString(string arg0)
    {
        blockinput = true;
        RunTimeSpan.contentType = InputField.ContentType.Standard;

        float val;
        // Text that does not parse, such as a value still carrying its " s" suffix, changes
        // nothing on the clip.
        if(float.TryParse(arg0, out val))
        {
            val = ClampTimespan(val);
            SetTimespan(val);
        }

        blockinput = false;
    }

    private void verifyRunspeedString(string arg0)
    {
        blockinput = true;
        RunSpeed.contentType = InputField.ContentType.Standard;

        float val;
        if (float.TryParse(arg0, out val))
        {
            val = ClampSpeed(val);
            SetSpeed(val);
        }
        blockinput = false;
    }

    private void SetTimespan(float value)
    {
        if (!lockValues)
        {
            // A time span replaces speed: entering 3 sets Length 3 and Speed 0, and the fields
            // read "3.00 s" and "0.00 m/s".
            Motion.Length = value;
            Motion.Speed = 0f;
            RunSpeed.text = string.Format("{0} m/s", Motion.Speed.ToString("F"));
        }
        RunTimeSpan.text = string.Format("{0} s", value.ToString("F"));
    }
    private float ClampTimespan(float value)
    {
        // Values below 0.01, including 0 and negatives, become 0.01; speed uses the same range.
        return Mathf.Clamp(value, 0.01f, 999999f);
    }

    private void SetSpeed(float value)
    {
        if (!lockValues)
        {
            Motion.Length = 0f;
            Motion.Speed = value;
            RunTimeSpan.text = string.Format("{0} s", Motion.Length.ToString("F"));
        }
        RunSpeed.text = string.Format("{0} m/s", value.ToString("F"));
    }
    private float ClampSpeed(float value)
    {
        return Mathf.Clamp(value, 0.01f, 999999f);
    }
}
