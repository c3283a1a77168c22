namespace TalbevikCor.MVC.Interfaces
{
    /// <summary>
    /// 能发送通知的对象.
    /// </summary>
    public interface INotifier
    {
        /// <summary>
        /// In Facade, a null name or a name with no listeners does nothing.
        /// </summary>
        void SendNotification(string name, object data);
    }
}
