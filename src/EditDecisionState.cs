/*
 * A decision flag that converts implicitly to bool, with null reading as false; the subclass reads
 * its value from a delegate on every access and ignores writes.
 */
using System;
using System.Collections.Generic;

public class EditorDecision
{
    public List<string> reasions;

    public virtual bool value
    {
        get; set;
    }

    public static implicit operator bool(EditorDecision decision)
    {
        if (decision == null)
        {
            return false;
        }
        else
        {
            return decision.value;
        }
    }
}

public class EditorDecisionCustomProperties : EditorDecision
{
    Func<bool> getter;
    public EditorDecisionCustomProperties(Func<bool> getter)
    {
        this.getter = getter;
    }

    public override bool value { get => getter.Invoke(); set { } }
}
