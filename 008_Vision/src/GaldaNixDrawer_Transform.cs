using UnityEngine;

/// <summary>
/// Transform row: the local position, rotation and scale, three number fields each. Edits are
/// written to the row's transform once per frame, then OnValueChanged is raised once.
/// </summary>
public class GaldaNixDrawer_Transform : TalbevikCor.PropertyDrawer<GaldaNix_Transform>
{
    [SerializeField]
    private GaldaNixDrawer_NumberField[] position = new GaldaNixDrawer_NumberField[3];
    [SerializeField]
    private GaldaNixDrawer_NumberField[] rotation = new GaldaNixDrawer_NumberField[3];
    [SerializeField]
    private GaldaNixDrawer_NumberField[] scale = new GaldaNixDrawer_NumberField[3];

    bool m_IsDirty;
    bool m_lockEvent;

    void Update()
    {
        if (m_IsDirty)
        {
            ClearDirty();
        }
    }

    void ClearDirty()
    {
        m_IsDirty = false;
        Transform target = reference.Value;
        target.localPosition = Read(position);
        target.localEulerAngles = Read(rotation);
        target.localScale = Read(scale);
        reference.OnValueChanged?.Invoke();
    }

    static Vector3 Read(GaldaNixDrawer_NumberField[] fields)
    {
        return new Vector3(fields[0].Value, fields[1].Value, fields[2].Value);
    }

    static void Show(GaldaNixDrawer_NumberField[] fields, Vector3 value)
    {
        for (int i = 0; i < 3; i++)
        {
            fields[i].Value = value[i];
        }
    }

    /// <summary>
    /// m_lockEvent stops the field writes here from marking the drawer dirty.
    /// </summary>
    void UpdateFields()
    {
        m_lockEvent = true;
        Transform target = reference.Value;
        Show(position, target.localPosition);
        Show(rotation, target.localEulerAngles);
        Show(scale, target.localScale);
        m_lockEvent = false;
    }

    public override void Refresh()
    {
        UpdateFields();
    }

    public override void SetProperty(GaldaNix_Transform property)
    {
        reference = property;
        FieldText.text = reference.FieldName;
        foreach (var fields in new[] { position, rotation, scale })
        {
            for (int i = 0; i < 3; i++)
            {
                fields[i].OnValueChanged.AddListener(ValueChanged);
                fields[i].SetTipsText("xyz".Substring(i, 1), Color.grey);
            }
        }
        UpdateFields();
    }

    void ValueChanged(float arg0)
    {
        if (!m_lockEvent) m_IsDirty = true;
    }
}
