using TalbevikCor.MVC.Patterns;

namespace TalbevikCor.MVC.Interfaces
{
    /// <summary>
    /// 接收通知的对象.
    /// </summary>
    public interface IObserver
    {
        /// <summary>
        /// Facade calls this synchronously on the sender's thread, outside its lock.
        /// </summary>
        void HandleNotification(Notification notification);
    }
}
