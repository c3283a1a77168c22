/*
 * Edits a two-component vector through two number fields. A field edit only marks the drawer
 * dirty; the next Update writes the combined Vector2 to the property and raises its OnValueChanged
 * once, so edits to x and y in the same frame give one notification. Refresh and SetProperty push
 * the property's value back into the fields with m_lockEvent set, so change events raised
 * synchronously by those writes are not taken as user edits.
 */
using TalbevikCor;
using UnityEngine;
using UnityEngine.UI;
public class GaldaNixDrawer_Vector2 : PropertyDrawer<GaldaNix_Vector2>
{
    [SerializeField]
    private GaldaNixDrawer_NumberField x;
    [SerializeField]
    private GaldaNixDrawer_NumberField y;

    [SerializeField]
    private Button ResetButton;

    private bool m_IsDirty = false;
    private void Update()
    {
        DirtyCheck();
    }

    private void DirtyCheck()
    {
        if (m_IsDirty) { ClearDirty(); }
    }

    private void ClearDirty()
    {
        m_IsDirty = false;
        // Both fields are read together, so a change to one component also writes the current
        // value of the other.
        reference.Value = new Vector2(x.Value, y.Value);
        reference.OnValueChanged?.Invoke();
    }

    private bool m_lockEvent = false;
    private void UpdateFields()
    {
        m_lockEvent = true;
        Vector2 value = reference.Value;
        x.Value = value.x;
        y.Value = value.y;
        m_lockEvent = false;
    }

    public override void Refresh()
    {
        UpdateFields();
    }

    public override void SetProperty(GaldaNix_Vector2 property)
    {
        reference = property;
        FieldText.text = reference.FieldName;
        ResetButton?.onClick.AddListener(OnResetClick);
        // Both fields take the drag sensitivity from the property, which defaults to 1.23 there.
        x.DragSensetive = y.DragSensetive = reference.DragSensortive;
        x.OnValueChanged.AddListener(ValueChanged);
        y.OnValueChanged.AddListener(ValueChanged);
        x.SetTipsText("x", Color.grey);
        y.SetTipsText("y", Color.grey);
        UpdateFields();
    }

    private void ValueChanged(float arg0)
    {
        if (m_lockEvent) { return; }
        SetDirty();
    }

    private void SetDirty()
    {
        m_IsDirty = true;
    }

    private void OnResetClick()
    {
        // Either the property or its reset callback may be null, and the click then does nothing.
        this.reference?.OnResetClick?.Invoke();
    }
}
