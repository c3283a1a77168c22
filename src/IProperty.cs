using UnityEngine;

/// <summary>
/// Core interface for all properties in the Properties Panel.
/// Represents a single editable property with location and height information.
/// </summary>
public interface IProperty
{
    /// <summary>
    /// The type name of the property
    /// </summary>
    string PropertyType { get; }

    /// <summary>
    /// Height of the property control
    /// </summary>
    int Height { get; }

    /// <summary>
    /// Position of the property in the panel
    /// </summary>
    int Location { get; set; }

    /// <summary>
    /// Drawer will be spawned and put into the given parent.
    /// </summary>
    /// <param name="parent">The parent transform where drawer will be placed</param>
    void Create(RectTransform parent);
}
