/*
 * Copies a Transform's world position, world Euler angles and local scale into plain fields, and
 * writes them back the same way. Scale starts at one, so a fresh instance written out keeps unit
 * scale.
 */
using UnityEngine;

/// <summary>
/// 可序列化的变换数据：世界坐标的位置和欧拉角，加上本地缩放。
/// </summary>
public class TransformData
{
    public Vector3 Position;
    public Vector3 EulerAngles;
    public Vector3 Scale = Vector3.one;

    public static TransformData FromTransform(Transform transform)
    {
        var data = new TransformData();
        data.ReadFromTransform(transform);
        return data;
    }

    public void ReadFromTransform(Transform transform)
    {
        Position = transform.position;
        EulerAngles = transform.eulerAngles;
        Scale = transform.localScale;
    }

    public void WriteToTransform(Transform transform)
    {
        transform.position = Position;
        transform.eulerAngles = EulerAngles;
        transform.localScale = Scale;
    }
}
