/*
 * Frame data for a scene object, holding its transform snapshot.
 */
using UnityEngine;

public class FrameData_Object : IFrameData
{
    public TransformSnapshot transform;
}
