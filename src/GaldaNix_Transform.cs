using UnityEngine;

/// <summary>
/// Transform property of a scene object: its drawer edits position, rotation and scale.
/// </summary>
public class GaldaNix_Transform : Property<Transform>
{
    public override string PropertyType => "transform";

    public override string[] interestkeywords { get; } = new string[] { "transform" };
}
