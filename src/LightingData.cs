/*
 * The default main light sits at (0, 3, 0) with Euler angles (50, -30, 0): pitched 50 degrees down
 * and yawed -30.
 */
using UnityEngine;

/// <summary>
/// 工程的全局光照：主光的参数和它的变换。新建时是一盏斜向下照射的白色平行光。
/// </summary>
public class LightingData
{
    public LightData light = new LightData();
    public TransformData transform = new TransformData
    {
        Position = new Vector3(0, 3, 0),
        EulerAngles = new Vector3(50, -30, 0),
    };
}
