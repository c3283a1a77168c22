namespace TalbevikCor.FIO
{
    /// <summary>
    /// 一个文件工作区 (例如 WorkCache) 的标记.
    /// </summary>
    public interface Ifio
    {
    }
}
