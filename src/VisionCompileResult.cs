/// <summary>
/// 导出可执行文件的结果：进行中、成功或错误。
/// </summary>
public enum VisionCompileResult
{
    进行中,
    成功,
    错误,
}
