/// <summary>
/// 临时文件的处理流.
/// </summary>
public interface ITempFileHandler
{
}
