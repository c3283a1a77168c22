namespace TalbevikCor.FIO
{
    /// <summary>
    /// 文件的标记; FIO_Directory.GetFiles 返回它.
    /// </summary>
    public interface FIO_File
    {
    }
}
