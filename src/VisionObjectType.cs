/// <summary>
/// 层级视图中条目的物体种类。
/// </summary>
public enum VisionObjectType
{
    Unknow,
    Model,
    Character,
    Camera,
    Light,
}
