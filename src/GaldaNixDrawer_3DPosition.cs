/*
 * Edits a GaldaNix_3DPosition with three number fields. A field edit only sets a dirty flag. The
 * next Update writes the combined vector to the property and invokes its OnValueChanged once, so
 * several edits in one frame give one notification. UpdateFields raises m_lockEvent while it fills
 * the fields, so its own writes are not taken as edits. A pick button hands the point to the drag
 * editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class GaldaNixDrawer_3DPosition : TalbevikCor.PropertyDrawer<GaldaNix_3DPosition>
{
    [SerializeField]
    private GaldaNixDrawer_NumberField x;
    [SerializeField]
    private GaldaNixDrawer_NumberField y;
    [SerializeField]
    private GaldaNixDrawer_NumberField z;
     [SerializeField]
    private Button ResetButton;
    [SerializeField]
    private Button PickPosition;

    bool m_IsDirty;
    bool m_lockEvent;
    void Update()
    {
        DirtyCheck();
    }

    void DirtyCheck()
    {
        if (m_IsDirty)
        {
            ClearDirty();
        }
    }

    void ClearDirty()
    {
        m_IsDirty = false;
        reference.Value = new Vector3(x.Value, y.Value, z.Value);
        reference.OnValueChanged?.Invoke();
    }

    void UpdateFields()
    {
        // While this flag is up, ValueChanged ignores the events that the three writes below may
        // raise.
        m_lockEvent = true;
        var pos = reference.Value;
        x.Value = pos.x;
        y.Value = pos.y;
        z.Value = pos.z;
        m_lockEvent = false;
    }

    public override void Refresh()
    {
        UpdateFields();
    }

    public override void SetProperty(GaldaNix_3DPosition property)
    {
        reference = property;

        FieldText.text = reference.FieldName;

        // Each call adds these listeners again, so a second SetProperty on the same drawer makes
        // every click and edit run twice.
        ResetButton?.onClick.AddListener(OnResetClick);
        PickPosition?.onClick.AddListener(OnPickPositionClicked);
        // All three fields get the property's drag sensitivity, which is 0.25 unless changed.
        x.DragSensetive = y.DragSensetive = z.DragSensetive = this.reference.DragSensortive;

        x.OnValueChanged.AddListener(ValueChanged);
        y.OnValueChanged.AddListener(ValueChanged);
        z.OnValueChanged.AddListener(ValueChanged);

        x.SetTipsText("x", Color.grey);
        y.SetTipsText("y", Color.grey);
        z.SetTipsText("z", Color.grey);

        UpdateFields();
    }

    void OnPickPositionClicked()
    {
        // The binder starts at the current value and reports moves through the callback below.
        PointBinder ptp = new PointBinder
        {
            point = reference.Value,
            changeCallback = pickPointPositionChanged
        };

        ObjectDragMoveRelativeEditor.PickPosition(ptp);
    }

    /// <summary>
    /// Picked points are written straight to the reference, copied into the fields, and do not raise OnValueChanged.
    /// </summary>
    void pickPointPositionChanged(Vector3 p)
    {
        reference.Value = p;
        UpdateFields();
    }

    void ValueChanged(float arg0)
    {
        if (!m_lockEvent) SetDirty();
    }

    void SetDirty()
    {
        m_IsDirty = true;
    }

    void OnResetClick()
    {
        reference?.OnResetClick?.Invoke();
    }
}
