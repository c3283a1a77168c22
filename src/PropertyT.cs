using System;

/// <summary>
/// A property row of type T. Get and Set reach the edited value; without them the value is kept
/// here. Setting Value does not raise OnValueChanged: the drawer or the Set delegate does that.
/// </summary>
public abstract class Property<T> : Property
{
    private T m_Value;

    public Func<T> Get;

    public Action<T> Set;

    public T Value
    {
        get { return Get != null ? Get() : m_Value; }
        set
        {
            if (Set != null)
            {
                Set(value);
            }
            else
            {
                m_Value = value;
            }
        }
    }
}
