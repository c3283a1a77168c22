using Vision.MovieDirector;

/// <summary>
/// 文件创建后的处理流程, 按文件类型的全名注册在 VisionFileHandlerUtil 里.
/// </summary>
public interface IVisionFileCreateHandler
{
    void Handle(VisionFile file);
}
