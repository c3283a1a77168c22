/// <summary>
/// 场景物体的种类标记，射线取点时按它过滤命中的物体。
/// </summary>
public enum VisionObjectTag
{
    None,
    Ground,
    Model,
    Character,
}
