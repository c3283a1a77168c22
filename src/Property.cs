using System;
using UnityEngine;

/// <summary>
/// One row of the properties panel: a title, a change hook, and the drawer type named by
/// PropertyType. The panel places rows by Location and Height.
/// </summary>
public abstract class Property : IProperty
{
    /// <summary>
    /// Row height used when a drawer does not give its own.
    /// </summary>
    public const int DefaultHeight = 30;

    /// <summary>
    /// Title shown by the drawer.
    /// </summary>
    public string FieldName { get; set; }

    /// <summary>
    /// Raised by the drawer (or by a property's own setter) after the value changed.
    /// </summary>
    public Action OnValueChanged;

    public abstract string PropertyType { get; }

    /// <summary>
    /// Keywords of the object parts this property edits, e.g. "transform".
    /// </summary>
    public virtual string[] interestkeywords { get; } = new string[0];

    public virtual int Height { get; set; } = DefaultHeight;

    public int Location { get; set; }

    /// <summary>
    /// The drawer spawned by the last Create, if any.
    /// </summary>
    public TalbevikCor.PropertyDrawer Drawer { get; private set; }

    /// <summary>
    /// Spawns the drawer registered for PropertyType with the properties panel under parent and
    /// binds it to this property. Nothing is spawned when no drawer is registered.
    /// </summary>
    public void Create(RectTransform parent)
    {
        var prefab = DynamicPropertiesDrawer.GetDrawerPrefab(PropertyType);
        if (prefab == null)
        {
            TalbevikDebug.LogWarning($"No drawer for property type '{PropertyType}' ({FieldName}).");
            return;
        }
        Drawer = UnityEngine.Object.Instantiate(prefab, parent);
        Drawer.SetProperty(this);
    }
}
