/// <summary>
/// 屏幕上显示某个世界物体的对象，可被工厂回收再用。
/// </summary>
public interface Iw2sScreenObject
{
    /// <summary>
    /// Takes a world object so one screen object can be matched to its source.
    /// </summary>
    bool SameReference(Iw2sWorldObject source);
    bool markAsDirty();
    void UpdateDirt();
    void Enable();
    void Disable();
}
