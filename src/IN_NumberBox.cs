/*
 * Base for numeric widgets that keep one float Value in sync with an optional Slider, plus/minus
 * buttons and a text field supplied by subclasses. Every change goes through ChangeKernelValue,
 * which clamps to Range, raises OnValueChanged if the value differs, pushes it to the slider and
 * writes formatted text back through SetInputFieldText. isValueDirty is set during that
 * write-back, so slider and text callbacks it triggers are ignored. Subclasses call SetDirty after
 * Start to read the starting value.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public abstract class IN_NumberBox : UIBehaviour {
    [SerializeField]
    protected Slider Slider;
    [SerializeField]
    protected Button Button_add;
    [SerializeField]
    protected Button Button_reduce;
    [SerializeField]
    protected RangeF Range;
    [SerializeField]
    [Tooltip("单击±的步程")]
    protected float step;
    [SerializeField]
    protected NumberBoxType Type;

    [SerializeField]
    protected bool CustomUnitString;
    [SerializeField]
    protected string UnitString;
    public float Value { get; protected set; }

    protected bool SettingSliderValue = false;
    protected bool isValueDirty = false;
    public UnityFloatEvent OnValueChanged = new UnityFloatEvent();
    /// <summary>
    /// Matches every character except digits, minus and dot, so stripping turns "12.5 pix" into
    /// "12.5".
    /// </summary>
    protected string numberPattern = "[^-0123456789.]";

    protected override void Start() {
        SettingSliderValue = false;
        if (Slider) {
            Slider.onValueChanged.AddListener(SliderValueChanged);
            // Equal Min and Max mean no range: the slider keeps its own limits and Clamp passes
            // values through.
            if (!Range.Min.Equals(Range.Max)) {
                Slider.minValue = Range.Min;
                Slider.maxValue = Range.Max;
            }
        }

        if (Button_add) {
            // Value is read at click time, so each click steps from the current value, then gets
            // clamped.
            Button_add.onClick.AddListener(() => ChangeKernelValue(Value + step));
        }

        if (Button_reduce) {
            Button_reduce.onClick.AddListener(() => ChangeKernelValue(Value - step));
        }
    }

    /// <summary>
    /// Reversed bounds are swapped, e.g. (5,2) becomes (2,5); this path uses Slider without a null
    /// check and does not re-clamp the current Value.
    /// </summary>
    internal void SetRange(float min, float max) {
        if (min > max) {
            min += max;max = min-max;min = min - max;
        }
        Range = new RangeF { Min = min, Max = max };
        Slider.minValue = Range.Min;
        Slider.maxValue = Range.Max;
    }

    protected abstract string GetInputString();
    protected abstract void SetInputFieldText(string txt);

    /// <summary>
    /// Prefers the slider's value; otherwise parses the text, returning false and setting 0 when it
    /// is empty or unparsable.
    /// </summary>
    protected virtual bool SetDirty() {
        if (Slider) {
            ChangeKernelValue(Slider.value);
            return true;
        }
        string origin = GetInputString();
        if (!string.IsNullOrEmpty(origin)) {
            // Values are written with the current culture, so its decimal separator becomes a dot
            // before stripping and invariant parsing: "3,5" in a comma culture reads 3.5, while in
            // a dot culture "1,000" reads 1000.
            origin = Regex.Replace(origin.Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, "."), numberPattern, string.Empty);
            if (float.TryParse(origin, NumberStyles.Float, CultureInfo.InvariantCulture, out float result)) {
                // Percent text is entered as percent: 50 becomes 0.5, matching the value*100
                // display.
                if (Type == NumberBoxType.Percentage) {
                    result /= 100f;
                }
                ChangeKernelValue(result);
                return true;
            }
        }
        ChangeKernelValue(0);
        return false;
    }

    /// <summary>
    /// "F" gives two decimals and int casts truncate: 2.7 as Integer shows "2", 0.256 as Percentage
    /// "25%". With CustomUnitString, UnitString replaces the built-in suffixes except "%", and
    /// Degree, Radian and currency types fall to the default.
    /// </summary>
    public string GetValueString() {
        float value = Value;
        string txt = string.Empty;
        if (CustomUnitString) {
            switch (Type) {
                case NumberBoxType.Integer: txt = $"{(int)value}{UnitString}"; break;
                case NumberBoxType.Decimal: txt = $"{value}{UnitString}"; break;
                case NumberBoxType.Decimal_F: txt = $"{value.ToString("F1")}{UnitString}"; break;
                case NumberBoxType.Decimal_F2: txt = $"{value.ToString("F")}{UnitString}"; break;
                case NumberBoxType.Percentage: txt = $"{(int)(value * 100)}%{UnitString}"; break;
                case NumberBoxType.Pixel: txt = $"{(value.ToString("F"))}{UnitString}"; break;
                case NumberBoxType.Pixel_Int: txt = $"{(int)value}{UnitString}"; break;
                case NumberBoxType.Pixel_F: txt = $"{value.ToString("F1")}{UnitString}"; break;
                case NumberBoxType.Pixel_F2: txt = $"{value.ToString("F")}{UnitString}"; break;
                default: txt = $"{value.ToString("F")}{UnitString}"; break;
            }
        } else {
            switch (Type) {
                case NumberBoxType.Integer: txt = ((int)value).ToString(); break;
                case NumberBoxType.Decimal: txt = ((value.ToString())); break;
                case NumberBoxType.Decimal_F: txt = value.ToString("F1"); break;
                case NumberBoxType.Decimal_F2: txt = value.ToString("F"); break;
                case NumberBoxType.Degree: txt = $"{value.ToString("F")}°"; break;
                case NumberBoxType.Percentage: txt = $"{(int)(value * 100)}%"; break;
                case NumberBoxType.Radian: txt = $"{(value.ToString("F"))}'"; break;
                case NumberBoxType.Pixel: txt = $"{value.ToString()} pix"; break;
                case NumberBoxType.Pixel_Int: txt = $"{(int)value} pix"; break;
                case NumberBoxType.Pixel_F: txt = $"{value.ToString("F1")} pix"; break;
                case NumberBoxType.Pixel_F2: txt = $"{value.ToString("F")} pix"; break;
                case NumberBoxType.CHY_: txt = $"{value.ToString("F")} ￥"; break;
                case NumberBoxType.USD_: txt = $"{value.ToString("F")} $"; break;

                default: txt = value.ToString(); break;
            }
        }
        return txt;
    }

    protected virtual void InputFieldTextChanged(string stringValue) {
    }

    /// <summary>
    /// Unparsable or empty text becomes 0, then clamped, rather than keeping the previous value.
    /// </summary>
    protected virtual void InputFieldTextSubmit(string stringValue) {
        if (isValueDirty) {
            return;
        }
        string normalized = stringValue.Replace(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator, ".");
        if (!float.TryParse(Regex.Replace(normalized, numberPattern, string.Empty), NumberStyles.Float, CultureInfo.InvariantCulture, out float result)) {
            result = 0;
        }
        if (Type == NumberBoxType.Percentage) {
            result /= 100f;
        }
        ChangeKernelValue(result);
    }

    private void SliderValueChanged(float sliderValue) {
        if (isValueDirty) {
            return;
        }
        ChangeKernelValue(sliderValue);
    }

    /// <summary>
    /// 设置值，在 start 执行前 会导致 undefine 行为
    /// </summary>
    /// <param name="value"></param>
    /// <param name="pullevent"></param>
    public void SetValue(float value,bool pullevent=true) {
        // With pullevent false the slider and text still update, but OnValueChanged is not raised.
        ChangeKernelValue(value,pullevent);
    }

    /// <summary>
    /// 在 start 执行前 会导致 undefine 行为
    /// </summary>
    /// <param name="value"></param>
    /// <param name="pullevent"></param>
    protected virtual void ChangeKernelValue(float value,bool pullevent=true) {
        if (isValueDirty) {
            return;
        }
        value = Clamp(value);
        isValueDirty = true;
        // Fires before Value is assigned, so listeners reading Value still see the old number; a
        // value unchanged after clamping raises nothing.
        if (Value != value&&pullevent) { OnValueChanged.Invoke(value); }
        Value = value;
        if (Slider) {
            Slider.value = value;
        }

        SetInputFieldText(GetValueString());
        isValueDirty = false;
    }

    /// <summary>
    /// With Range 0..10, 12 becomes 10 and -3 becomes 0; with 0..0, 12 stays 12.
    /// </summary>
    private float Clamp(float value) {
        if (Range.Min.Equals(Range.Max)) {
            return value;
        }
        FixRangeDatas();
        value = Mathf.Clamp(value, Range.Min, Range.Max);
        return value;
    }

    /// <summary>
    /// Swaps in place without a temporary: (10,2) gives Min 12, then Max 10, then Min 2.
    /// </summary>
    private void FixRangeDatas() {
        if (Range.Min > Range.Max) {
            Range.Min += Range.Max;
            Range.Max = Range.Min - Range.Max;
            Range.Min = Range.Min - Range.Max;
        }
    }
}
