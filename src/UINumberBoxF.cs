/*
 * Float number box whose range, step and default come from serialized fields. Its conversions pass
 * the value through unchanged, and changes are published through OnValueChanged.
 */
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// A concrete serializable subclass of the generic event, so that the float event can be shown and
/// wired in the inspector.
/// </summary>
[System.Serializable]
public class UnityFloatEvent : UnityEngine.Events.UnityEvent<float> { }

public class UINumberBoxF : UINunberField<float> {

    [SerializeField]
    float m_DefaultValue;

    [SerializeField]
    float m_MinValue;
    [SerializeField]
    float m_MaxValue = 1;

    [SerializeField]
    float m_Step = 0.1f;

    public UnityFloatEvent OnValueChanged = new UnityFloatEvent();


    protected override UnityEngine.Events.UnityEvent<float> __OnValueChanged => OnValueChanged;

    /// <summary>
    /// A new range is built on every read, so inspector edits take effect at the next step or
    /// clamp, and min and max may be entered in either order.
    /// </summary>
    protected override RangeProperties ___dRanged => GenerateLabelRange();

    private RangeProperties GenerateLabelRange () {
        return new RangeProperties(m_MinValue, m_MaxValue, m_DefaultValue, m_Step);
    }

    protected override float toD (float value) {
        return value;
    }

    protected override float toT (float value) {
        return value;
    }
}
