/*
 * A VisionHandleBase whose Start only runs the base color setup.
 */
using UnityEngine;

public class VisionHandleRotation : VisionHandleBase
{
    protected override void Start()
    {
        base.Start();
    }
}
