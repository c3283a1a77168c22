namespace TalbevikCor.FIO
{
    /// <summary>
    /// 文件夹: 列出子文件夹与文件. topOnly 为 false 时包括所有层级.
    /// </summary>
    public interface FIO_Directory
    {
        FIO_Directory[] GetDirectories(bool topOnly);

        FIO_File[] GetFiles(bool topOnly);
    }
}
