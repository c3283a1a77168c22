/*
 * Implements IFacade by forwarding each mediator, proxy and notification call to the shared
 * Facade.instance, so every Notification object registers into one facade. Clear resets state
 * through the static Facade.Clear rather than through the instance.
 */
using TalbevikCor.MVC.Core;
using TalbevikCor.MVC.Interfaces;

namespace Vision.MovieDirector
{
    internal class Notification : IFacade
    {
        /// <summary>
        /// This is evaluated on every access rather than cached, so each call uses Facade.instance
        /// as it stands at that moment.
        /// </summary>
        internal static IFacade instance => Facade.instance;

        public void RegisterMediator(IMediator mediator)
        {
            instance.RegisterMediator(mediator);
        }

        public void RegisterProxy(IProxy proxy)
        {
            instance.RegisterProxy(proxy);
        }

        public IMediator RemoveMediator(string mediatorName)
        {
            return instance.RemoveMediator(mediatorName);
        }

        public IProxy RemoveProxy(string proxyName)
        {
            return instance.RemoveProxy(proxyName);
        }

        public IMediator RetrieveMediator(string mediatorName)
        {
            return instance.RetrieveMediator(mediatorName);
        }

        public IProxy RetrieveProxy(string proxyName)
        {
            return instance.RetrieveProxy(proxyName);
        }

        public void SendNotification(string name, object data)
        {
            instance.SendNotification(name, data);
        }

        internal void Clear()
        {
            Facade.Clear();
        }
    }
}
