/// <summary>
/// 有确定大小的二维界面对象.
/// </summary>
public interface ISizeExistObject2D
{
}
