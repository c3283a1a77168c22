/// <summary>
/// 拖进静态场景的单个模型：记录它的源文件，导出时一起打包。
/// </summary>
public class VisionStaticSceneElement : ExposedTransform
{
}
