/// <summary>
/// 按种类取出和放回屏幕对象的工厂。
/// </summary>
public interface Iw2sResourcesFactory
{
}
