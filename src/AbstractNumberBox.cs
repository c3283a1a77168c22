/*
 * Holds one float value kept within a min/max range and exposes it as T through the subclass's toD
 * and toT conversions. Every change goes through ___onvalueChange, which clamps the value and then
 * raises the subclass's change event if it supplies one. Changes come from SetValue, a step up or
 * down, or a reset to the default. Start resets to the default, so the first event fires there.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

/// <summary>
/// Number box using step.
/// </summary>
/// <typeparam name="T">specify the number type.</typeparam>
public abstract class AbstractNumberBox<T> : UIBehaviour {


    /// <summary>
    /// Bounds are ordered whichever way they are passed: (5, 1, …) gives Min 1 and Max 5. Step and
    /// DefaultValue are stored as given, so a default outside the bounds is only brought into range
    /// by the clamp when it is applied.
    /// </summary>
    protected class RangeProperties {
        public float Max;
        public float Min;
        public float Step;
        public float DefaultValue;
        public RangeProperties (float valueA, float valueB, float defaultValue, float step) {
            this.Step = step;
            this.DefaultValue = defaultValue;
            if (valueA.Equals(valueB)) {
                Min = Max = valueA;
            } else if (valueA > valueB) {
                Max = valueA;
                Min = valueB;
            } else {
                Min = valueA;
                Max = valueB;
            }
        }
    }

    float ___m_value = 0f;

    /// <summary>
    /// Read on every step and clamp, so a subclass may build a fresh instance for each read.
    /// </summary>
    protected abstract RangeProperties ___dRanged { get; }

    protected abstract float toD (T value);

    abstract protected T toT (float value);

    public T Value { get { return toT(___m_value); } }

    public void SetValue (T t) {
        ___m_value = toD(t);
        ___onvalueChange();
    }

    /// <summary>
    /// Null unless overridden, and then changes raise no event.
    /// </summary>
    protected virtual UnityEvent<T> __OnValueChanged { get { return null; } }

    protected override void Start () {
        SetAsDefaultValue();
    }

    protected void ___stepUp () {
        ___m_value += ___dRanged.Step;
        ___onvalueChange();
    }

    protected void ___stepDown () {
        ___m_value -= ___dRanged.Step;
        ___onvalueChange();
    }

    public void SetAsDefaultValue () {
        ___m_value = ___dRanged.DefaultValue;
        ___onvalueChange();
    }

    /// <summary>
    /// Clamping after every change keeps the stored value within [Min, Max], and listeners only
    /// ever see the clamped value. With Min 0, Max 1, Step 0.1 and value 0.95, a step up gives
    /// 1.05, which is clamped to 1.
    /// </summary>
    private void ___onvalueChange () {
        var c = Mathf.Clamp(___m_value, ___dRanged.Min, ___dRanged.Max);
        ___m_value = c;
        __OnValueChanged?.Invoke(Value);
    }
}
