using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Integer is pinned to 0, so a default-initialized field of this type reads as Integer.
/// </summary>
public enum NumberFieldType
{
    /// <summary>
    /// Integer number
    /// </summary>
    Integer = 0,
    /// <summary>
    /// Real number (measurement, floating, etc.)
    /// </summary>
    Decimal,
    /// <summary>
    /// Angle number
    /// </summary>
    Degree,
    /// <summary>
    /// Angle in radians
    /// </summary>
    Radian,
    /// <summary>
    /// Percentage has no summary, unlike the other members.
    /// </summary>
    Percentage
}
