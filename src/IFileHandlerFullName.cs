/// <summary>
/// 按文件全路径判断的文件处理器; FileHandleFactoryDefault 用反射收集它的每个实现.
/// </summary>
public interface IFileHandlerFullName : IFileHandler
{
}
