using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 带上下限的数值行: 滑条的范围是属性的 MinValue..MaxValue, 滑条和数字框写同一个值.
/// </summary>
public class GaldaNixDrawer_Range : TalbevikCor.PropertyDrawer<GaldaNix_Range>
{
    [SerializeField] private GaldaNixDrawer_NumberField field;
    [SerializeField] private Slider slider;

    private bool m_lockEvent;

    private void ValueChanged(float arg0)
    {
        if (m_lockEvent) return;
        reference.Value = arg0;
        reference.OnValueChanged?.Invoke();
        UpdateValues();
    }

    public override void Refresh()
    {
        UpdateValues();
    }

    /// <summary>
    /// 控件显示属性的值 (属性已把值限制在范围内); 这时控件发出的变化不写回属性.
    /// </summary>
    private void UpdateValues()
    {
        m_lockEvent = true;
        slider.value = reference.Value;
        field.Value = reference.Value;
        m_lockEvent = false;
    }

    public override void SetProperty(GaldaNix_Range property)
    {
        reference = property;
        FieldText.text = reference.FieldName;
        slider.minValue = reference.MinValue;
        slider.maxValue = reference.MaxValue;
        slider.onValueChanged.AddListener(ValueChanged);
        field.OnValueChanged.AddListener(ValueChanged);
        UpdateValues();
    }
}
