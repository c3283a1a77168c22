/*
 * Declares name-keyed register, retrieve and remove operations for mediators and proxies; sending
 * notifications comes from INotifier.
 */
namespace TalbevikCor.MVC.Interfaces
{
    /// <summary>
    /// 中介者与代理的注册表, 以及通知的投递.
    /// </summary>
    public interface IFacade : INotifier
    {
        void RegisterMediator(IMediator mediator);

        IMediator RetrieveMediator(string mediatorName);

        IMediator RemoveMediator(string mediatorName);

        void RegisterProxy(IProxy proxy);

        IProxy RetrieveProxy(string proxyName);

        IProxy RemoveProxy(string proxyName);
    }
}
