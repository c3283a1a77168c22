/*
 * Captures a Transform's world position and rotation plus its local scale into readonly fields at
 * construction. eulerAngles, up and right are derived from the stored rotation, not from the live
 * transform.
 */
using UnityEngine;

/// <summary>
/// 某一时刻变换的世界姿态，之后变换再怎么动也不会改变它，用来恢复或作为拖拽的起点。
/// </summary>
public class TransformSnapshot
{
    public readonly Vector3 position;
    public readonly Quaternion rotation;
    public readonly Vector3 localScale;

    public TransformSnapshot(Transform transform)
    {
        position = transform.position;
        rotation = transform.rotation;
        localScale = transform.localScale;
    }

    public Vector3 eulerAngles => rotation.eulerAngles;
    public Vector3 up => rotation * Vector3.up;
    public Vector3 right => rotation * Vector3.right;
}
