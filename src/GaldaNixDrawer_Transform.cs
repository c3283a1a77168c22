using UnityEngine;

/// <summary>
/// Transform row: the local position, rotation and scale, three number fields each. Edits are
/// written to the row's transform once per frame, only the vectors that were edited (the model
/// scale row may have changed the scale meanwhile), then OnValueChanged is raised once.
/// </summary>
public class GaldaNixDrawer_Transform : TalbevikCor.PropertyDrawer<GaldaNix_Transform>
{
    [SerializeField]
    private GaldaNixDrawer_NumberField[] position = new GaldaNixDrawer_NumberField[3];
    [SerializeField]
    private GaldaNixDrawer_NumberField[] rotation = new GaldaNixDrawer_NumberField[3];
    [SerializeField]
    private GaldaNixDrawer_NumberField[] scale = new GaldaNixDrawer_NumberField[3];

    // position, rotation, scale
    bool[] m_IsDirty = new bool[3];
    bool m_lockEvent;

    void Update()
    {
        if (System.Array.IndexOf(m_IsDirty, true) >= 0)
        {
            ClearDirty();
        }
    }

    void ClearDirty()
    {
        Transform target = reference.Value;
        if (m_IsDirty[0]) target.localPosition = Read(position);
        if (m_IsDirty[1]) target.localEulerAngles = Read(rotation);
        if (m_IsDirty[2]) target.localScale = Read(scale);
        m_IsDirty = new bool[3];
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
        var groups = new[] { position, rotation, scale };
        for (int g = 0; g < 3; g++)
        {
            int group = g;
            for (int i = 0; i < 3; i++)
            {
                groups[g][i].OnValueChanged.AddListener(v => ValueChanged(group));
                groups[g][i].SetTipsText("xyz".Substring(i, 1), Color.grey);
            }
        }
        UpdateFields();
    }

    void ValueChanged(int group)
    {
        if (!m_lockEvent) m_IsDirty[group] = true;
    }
}
