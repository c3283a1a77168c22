using UnityEngine;

/// <summary>
/// 三个数字框的向量属性.
/// </summary>
public class GaldaNix_Vector3 : Property<Vector3>
{
    public override string PropertyType => "vector3";

    /// <summary>
    /// 三个数字框拖动时的灵敏度.
    /// </summary>
    public float DragSensortive { get; set; } = 1f;
}
