/// <summary>
/// 相机预览窗。
/// </summary>
public interface PreviewCamera
{
}
