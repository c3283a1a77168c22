namespace TalbevikCor.MVC.Interfaces
{
    /// <summary>
    /// 中介者: 以 mediatorName 注册到 Facade, 只收到 listNotificationInterests 列出的通知.
    /// </summary>
    public interface IMediator : INotifier, IObserver
    {
        string mediatorName { get; set; }

        /// <summary>
        /// 在注册时读取一次; 注册之后再改变返回值不影响投递.
        /// </summary>
        string[] listNotificationInterests();
    }
}
