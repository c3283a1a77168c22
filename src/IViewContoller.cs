/// <summary>
/// 一种编辑器相机的操控方式.
/// </summary>
public interface IViewContoller
{
}
