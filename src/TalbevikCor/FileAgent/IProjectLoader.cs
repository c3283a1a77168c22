namespace TalbevikCor.FileAgent
{
    /// <summary>
    /// 某种工程文件格式的加载器; SaveAndLoad 按元数据里的类型名创建它.
    /// </summary>
    public interface IProjectLoader
    {
    }
}
