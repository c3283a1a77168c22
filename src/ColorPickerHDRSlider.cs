/*
 * Keeps a Slider and its child InputField showing the same 0–255 integer channel value. A change
 * from either widget, or from SetFloat, goes through setValueInside. That stores the value, clamps
 * it, writes it back to both widgets and raises onValueChanged unless callbackLock is set. Writing
 * to the widgets fires their own listeners again, and the equality checks stop that loop once both
 * show the stored value.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Slider-Inputfield对，用于显示单通道的数值。
/// </summary>
[RequireComponent(typeof(Slider))]
public class ColorPickerHDRSlider : MonoBehaviour
{
    [HideInInspector]
    public UnityIntEvent onValueChanged = new UnityIntEvent();

    int value;

    public int Value { get { return value; } }

    Slider slider;
    InputField inputfield;
    Graphic graphic;
    bool callbackLock;

    void Awake()
    {
        slider = GetComponent<Slider>();
        inputfield = GetComponentInChildren<InputField>();
    }

    void Start()
    {
        slider.onValueChanged.AddListener(SliderValueChanged);
        inputfield.contentType = InputField.ContentType.IntegerNumber;
        inputfield.onValueChanged.AddListener(InputValueChanged);
    }

    /// <summary>
    /// 供外界调用的方法，用于设置数值
    /// </summary>
    /// <param name="val"></param>
    public void Set(byte val)
    {
        // The lock covers the re-entrant widget listeners as well, so Set never raises
        // onValueChanged.
        callbackLock = true;
        setValueInside(val);
        callbackLock = false;
    }

    /// <summary>
    /// 供外界调用的方法，用于设置数值 会被转成byte
    /// </summary>
    /// <param name="val"></param>
    public void SetFloat(float val)
    {
        val = Mathf.Clamp01(val);
        // Truncates rather than rounds: 0.5 gives 127.
        int value_b = (int)(val * 255);
        // Compares against the slider's value, not the stored value, and runs without the lock, so
        // SetFloat does raise the event.
        if (value_b != (int)slider.value)
            setValueInside(value_b);
    }

    void InputValueChanged(string arg0)
    {
        if (int.TryParse(arg0, out int result))
        {
            // Typing "300" while the value is 255 stores 300, clamps it to 255 and rewrites the
            // text to "255". The second parse then matches and stops.
            if (result != value)
                setValueInside(result);
        }
    }

    void setValueInside(int value)
    {
        //加锁的理由是外界调用Set方法时，面临改值和回调的两难局面。 锁定以后就不会触发回调了。
        if (this.value != value)
        {
            this.value = value;
            onValueChange();
        }
    }

    void onValueChange()
    {
        // The clamp runs after the unclamped value has been stored and compared.
        if (value < 0)
            value = 0;
        if (value > 255)
            value = 255;

        if (slider)
            slider.value = value;
        if (inputfield)
            inputfield.text = value.ToString();

        if (!callbackLock)
            onValueChanged?.Invoke(value);
    }

    void SliderValueChanged(float arg0)
    {
        if (value != arg0)
        {
            // The slider's float is truncated to an int.
            setValueInside((int)arg0);
        }
    }

    internal void SetHDR(Color hdr)
    {
        if (!graphic)
            graphic = GetComponent<Graphic>();
        // Tints the material that this object's Graphic renders with, not the Graphic's own color.
        graphic.materialForRendering.color = hdr;
    }
}
