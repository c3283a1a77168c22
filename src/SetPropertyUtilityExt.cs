/*
 * Change-detecting setters: each one overwrites the ref value only when the new value differs, and
 * returns whether it did.
 */
using UnityEngine;

internal static class SetPropertyUtilityExt
{
    public static bool SetColor(ref Color currentValue, Color newValue)
    {
        // Compares the four channels with exact float equality, so even a one-ulp difference
        // counts as a change.
        if (currentValue.r == newValue.r && currentValue.g == newValue.g && currentValue.b == newValue.b && currentValue.a == newValue.a)
            return false;

        currentValue = newValue;
        return true;
    }

    /// <summary>
    /// Equals on a struct boxes both values, and structs without an override compare their fields
    /// by reflection.
    /// </summary>
    public static bool SetStruct<T>(ref T currentValue, T newValue) where T : struct
    {
        if (currentValue.Equals(newValue))
            return false;

        currentValue = newValue;
        return true;
    }

    public static bool SetClass<T>(ref T currentValue, T newValue) where T : class
    {
        // Two nulls count as equal, and a null current value with a non-null new one counts as a
        // change. Otherwise the current value's Equals decides.
        if ((currentValue == null && newValue == null) || (currentValue != null && currentValue.Equals(newValue)))
            return false;

        currentValue = newValue;
        return true;
    }
}
