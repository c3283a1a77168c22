/*
 * Frame data for an object that also carries a light snapshot beside its transform.
 */
using UnityEngine;
public class FrameData_Light : FrameData_Object {
    public LightSnapshot light;
}
