/// <summary>
/// 提供一组世界物体给屏幕画布绘制。
/// </summary>
public interface Iw2sWorldObjectProvider
{
    /// <summary>
    /// 报告是否变脏，报告的同时清除标记。
    /// </summary>
    bool CanClearDirty();
    Iw2sWorldObject[] GetIw2sWorldObject();
}
