/*
 * A Vector2 property with a drag sensitivity and an optional reset callback for its drawer.
 */
using System;
using UnityEngine;

public class GaldaNix_Vector2 : Property<Vector2>
{
    public override string PropertyType => "vector2";

    public float DragSensortive { get; set; } = 1.23f;
    public Action OnResetClick;
}
