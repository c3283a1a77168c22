using UnityEngine;

/// <summary>
/// 界面元素的位置 (x, y) 和大小 (宽, 高) 四个数字框. 同一帧里的修改在 Update 中一次写回, 再发出一次 OnValueChanged.
/// </summary>
public class GaldaNixDrawer_RectTransform : TalbevikCor.PropertyDrawer<GaldaNix_RectTransform>
{
    [SerializeField]
    private GaldaNixDrawer_NumberField x;
    [SerializeField]
    private GaldaNixDrawer_NumberField y;
    [SerializeField]
    private GaldaNixDrawer_NumberField width;
    [SerializeField]
    private GaldaNixDrawer_NumberField height;

    private bool m_IsDirty;
    private bool m_lockEvent;

    private void Update()
    {
        if (m_IsDirty)
        {
            // Cleared first, so an edit raised by the handlers below is kept for the next frame.
            m_IsDirty = false;
            // All four fields are read together, so one frame's edits to any of them become one
            // Rect and one event.
            reference.Value = new Rect(x.Value, y.Value, width.Value, height.Value);
            reference.OnValueChanged?.Invoke();
        }
    }

    /// <summary>
    /// 数字框显示属性的值; 这时数字框发出的变化不算修改.
    /// </summary>
    private void UpdateFields()
    {
        m_lockEvent = true;
        Rect value = reference.Value;
        x.Value = value.x;
        y.Value = value.y;
        width.Value = value.width;
        height.Value = value.height;
        m_lockEvent = false;
    }

    public override void Refresh()
    {
        UpdateFields();
    }

    public override void SetProperty(GaldaNix_RectTransform property)
    {
        reference = property;
        FieldText.text = reference.FieldName;
        foreach (var field in new[] { x, y, width, height })
        {
            // Listeners are added on every SetProperty call. Duplicates only set the same flag, so
            // they do no harm.
            field.OnValueChanged.AddListener(ValueChanged);
        }
        x.SetTipsText("x", Color.grey);
        y.SetTipsText("y", Color.grey);
        width.SetTipsText("w", Color.grey);
        height.SetTipsText("h", Color.grey);
        UpdateFields();
    }

    private void ValueChanged(float arg0)
    {
        // Only marks the drawer dirty. Update reads the values from the fields, so arg0 is not
        // needed.
        if (!m_lockEvent) m_IsDirty = true;
    }
}
