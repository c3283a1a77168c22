using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 用户范围的滑条行: 滑条从 MinValue 到 MaxValue, 数字框可以写入范围以外的值 (滑条停在端点, 不把端点写回).
/// </summary>
public class GaldaNixDrawer_UserRange : TalbevikCor.PropertyDrawer<GaldaNix_UserRange>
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
    /// 控件显示属性的值; 这时控件发出的变化不写回属性.
    /// </summary>
    private void UpdateValues()
    {
        m_lockEvent = true;
        slider.value = reference.Value;
        field.Value = reference.Value;
        m_lockEvent = false;
    }

    public override void SetProperty(GaldaNix_UserRange property)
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
