/// <summary>
/// 临时文件系统里的一项: 解出的文件在磁盘上的路径, 交给按扩展名注册的 ITempFileHandler 处理.
/// </summary>
public class TempItem
{
    public string ReferenceFileName { get; }

    public TempItem(string referenceFileName)
    {
        ReferenceFileName = referenceFileName;
    }
}
