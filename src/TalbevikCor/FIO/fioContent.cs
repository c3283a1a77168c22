namespace TalbevikCor.FIO
{
    /// <summary>
    /// 文件系统里的一项内容 (文件或文件夹) 的标记.
    /// </summary>
    public interface fioContent
    {
    }
}
