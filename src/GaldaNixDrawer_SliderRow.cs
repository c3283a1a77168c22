using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 滑条加数字框的数值行: 滑条的范围是 MinValue..MaxValue, 滑条和数字框写同一个值.
/// </summary>
public abstract class GaldaNixDrawer_SliderRow<T> : TalbevikCor.PropertyDrawer<T> where T : Property<float>
{
    [SerializeField] private GaldaNixDrawer_NumberField field;
    [SerializeField] private Slider slider;

    private bool m_lockEvent;

    protected abstract float MinValue { get; }

    protected abstract float MaxValue { get; }

    private void ValueChanged(float arg0)
    {
        if (m_lockEvent) return;
        // Both widgets call this. If the property adjusts the value, UpdateValues then shows the
        // adjusted value in both.
        reference.Value = arg0;
        reference.OnValueChanged?.Invoke();
        UpdateValues();
    }

    public override void Refresh()
    {
        UpdateValues();
    }

    /// <summary>
    /// 控件显示属性的值; 这时控件发出的变化不写回属性.
    /// </summary>
    private void UpdateValues()
    {
        m_lockEvent = true;
        // A value out of range leaves the slider at the nearer end. Its clamp event is dropped by
        // the lock, so the property keeps its value.
        slider.value = reference.Value;
        field.Value = reference.Value;
        m_lockEvent = false;
    }

    public override void SetProperty(T property)
    {
        reference = property;
        FieldText.text = reference.FieldName;
        // The range is read only here, so later changes to MinValue or MaxValue do not reach the
        // slider.
        slider.minValue = MinValue;
        slider.maxValue = MaxValue;
        slider.onValueChanged.AddListener(ValueChanged);
        field.OnValueChanged.AddListener(ValueChanged);
        UpdateValues();
    }
}
