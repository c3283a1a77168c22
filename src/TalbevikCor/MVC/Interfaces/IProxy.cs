namespace TalbevikCor.MVC.Interfaces
{
    /// <summary>
    /// 数据代理, 以 proxyName 注册到 Facade.
    /// </summary>
    public interface IProxy
    {
        string proxyName { get; }
    }
}
