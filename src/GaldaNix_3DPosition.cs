/*
 * Vector3 property with a drag sensitivity of 0.25 by default and an optional reset callback.
 */
using System;
using UnityEngine;

public class GaldaNix_3DPosition : Property<Vector3>
{
    public float DragSensortive { get; set; } = 0.25f;

    public Action OnResetClick;

    public override string PropertyType
    {
        get
        {
            return "point3d";
        }
    }
}
