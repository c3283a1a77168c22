using UnityEngine;

/// <summary>
/// 三个数字框的向量行. 同一帧里的修改在 Update 中一次写回, 再发出一次 OnValueChanged.
/// </summary>
public class GaldaNixDrawer_Vector3 : TalbevikCor.PropertyDrawer<GaldaNix_Vector3>
{
    [SerializeField]
    private GaldaNixDrawer_NumberField x;
    [SerializeField]
    private GaldaNixDrawer_NumberField y;
    [SerializeField]
    private GaldaNixDrawer_NumberField z;

    private bool m_IsDirty;
    private bool m_lockEvent;

    private void Update()
    {
        if (m_IsDirty)
        {
            // Cleared before the write, so a change raised by the handlers is kept for the next
            // frame.
            m_IsDirty = false;
            reference.Value = new Vector3(x.Value, y.Value, z.Value);
            reference.OnValueChanged?.Invoke();
        }
    }

    /// <summary>
    /// 数字框显示属性的值; 这时数字框发出的变化不算修改.
    /// </summary>
    private void UpdateFields()
    {
        m_lockEvent = true;
        Vector3 value = reference.Value;
        x.Value = value.x;
        y.Value = value.y;
        z.Value = value.z;
        m_lockEvent = false;
    }

    public override void Refresh()
    {
        UpdateFields();
    }

    public override void SetProperty(GaldaNix_Vector3 property)
    {
        reference = property;
        FieldText.text = reference.FieldName;
        // The property's drag sensitivity is applied to all three fields before they are filled.
        x.DragSensetive = y.DragSensetive = z.DragSensetive = reference.DragSensortive;
        // Listeners are added on each SetProperty call. Duplicates only set the same flag.
        x.OnValueChanged.AddListener(ValueChanged);
        y.OnValueChanged.AddListener(ValueChanged);
        z.OnValueChanged.AddListener(ValueChanged);
        x.SetTipsText("x", Color.grey);
        y.SetTipsText("y", Color.grey);
        z.SetTipsText("z", Color.grey);
        UpdateFields();
    }

    private void ValueChanged(float arg0)
    {
        // Any field marks the whole vector dirty. Update reads all three, so one event covers
        // edits to several fields in one frame.
        if (!m_lockEvent) m_IsDirty = true;
    }
}
