/// <summary>
/// 用 T 绘制资源项的资源面板.
/// </summary>
public class ResourcesPanel<T> : ResourcesPanelBase where T : ResourceContentDrawer
{
}
