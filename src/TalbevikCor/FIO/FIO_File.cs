namespace TalbevikCor.FIO
{
    /// <summary>
    /// 文件的标记; FIO_Directory.GetFiles 返回它.
    /// </summary>
    public interface FIO_File
    {
        /// <summary>
        /// 文件在磁盘上的路径.
        /// </summary>
        string Path { get; }
    }
}
