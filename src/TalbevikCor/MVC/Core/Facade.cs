/*
 * Keeps one process-wide registry of mediators and proxies keyed by name, storing null names as
 * the empty string. It also maps each notification name to the mediators that listed it. One lock
 * guards all three maps. SendNotification copies the receiver list under the lock and calls
 * HandleNotification outside it, so a handler can register or remove mediators without
 * deadlocking.
 */
using System.Collections.Generic;
using TalbevikCor.MVC.Interfaces;
using TalbevikCor.MVC.Patterns;

namespace TalbevikCor.MVC.Core
{
    /// <summary>
    /// 全局唯一的注册表. 通知按中介者注册的先后顺序投递给关注它的中介者.
    /// </summary>
    public class Facade : IFacade
    {
        /// <summary>
        /// Created once at type initialisation; the protected constructor allows further instances
        /// only through a subclass.
        /// </summary>
        public static IFacade instance { get; } = new Facade();

        /// <summary>
        /// 清空所有中介者与代理 (返回主页时调用).
        /// </summary>
        public static void Clear()
        {
            Facade facade = (Facade)instance;
            // Takes the instance's lock, so Clear cannot interleave with a registration or with
            // the copy made in SendNotification.
            lock (facade.m_Lock)
            {
                facade.m_Mediators.Clear();
                facade.m_Observers.Clear();
                facade.m_Proxies.Clear();
            }
        }

        readonly object m_Lock = new object();
        readonly Dictionary<string, IMediator> m_Mediators = new Dictionary<string, IMediator>();
        // 通知名 -> 关注它的中介者, 按注册顺序
        readonly Dictionary<string, List<IMediator>> m_Observers = new Dictionary<string, List<IMediator>>();
        readonly Dictionary<string, IProxy> m_Proxies = new Dictionary<string, IProxy>();

        protected Facade()
        {
        }

        /// <summary>
        /// 同名的中介者再次注册时, 新的取代旧的 (旧的不再收到通知).
        /// </summary>
        public void RegisterMediator(IMediator mediator)
        {
            if (mediator == null)
            {
                return;
            }
            lock (m_Lock)
            {
                string name = mediator.mediatorName ?? string.Empty;
                // Runs before the new entry is stored. Re-registering the same instance also drops
                // its old interests, which are then rebuilt from a fresh listNotificationInterests
                // call.
                removeMediator(name);
                m_Mediators[name] = mediator;
                string[] interests = mediator.listNotificationInterests();
                if (interests == null)
                {
                    // With no interests, the mediator is still stored and retrievable but receives
                    // nothing.
                    return;
                }
                foreach (string interest in interests)
                {
                    if (interest == null)
                    {
                        continue;
                    }
                    List<IMediator> list;
                    if (!m_Observers.TryGetValue(interest, out list))
                    {
                        list = new List<IMediator>();
                        m_Observers[interest] = list;
                    }
                    // Guards against a name listed twice in interests, which would otherwise
                    // deliver each such notification twice.
                    if (!list.Contains(mediator))
                    {
                        list.Add(mediator);
                    }
                }
            }
        }

        public IMediator RetrieveMediator(string mediatorName)
        {
            lock (m_Lock)
            {
                IMediator mediator;
                m_Mediators.TryGetValue(mediatorName ?? string.Empty, out mediator);
                return mediator;
            }
        }

        public IMediator RemoveMediator(string mediatorName)
        {
            lock (m_Lock)
            {
                return removeMediator(mediatorName ?? string.Empty);
            }
        }

        IMediator removeMediator(string name)
        {
            IMediator mediator;
            if (!m_Mediators.TryGetValue(name, out mediator))
            {
                return null;
            }
            m_Mediators.Remove(name);
            // Scans every interest list because a mediator's interests are not stored; lists left
            // empty stay in the map.
            foreach (List<IMediator> list in m_Observers.Values)
            {
                list.Remove(mediator);
            }
            return mediator;
        }

        public void RegisterProxy(IProxy proxy)
        {
            if (proxy == null)
            {
                return;
            }
            lock (m_Lock)
            {
                // A proxy under an existing name replaces the old one without notice.
                m_Proxies[proxy.proxyName ?? string.Empty] = proxy;
            }
        }

        public IProxy RetrieveProxy(string proxyName)
        {
            lock (m_Lock)
            {
                IProxy proxy;
                m_Proxies.TryGetValue(proxyName ?? string.Empty, out proxy);
                return proxy;
            }
        }

        public IProxy RemoveProxy(string proxyName)
        {
            lock (m_Lock)
            {
                IProxy proxy;
                if (m_Proxies.TryGetValue(proxyName ?? string.Empty, out proxy))
                {
                    m_Proxies.Remove(proxyName ?? string.Empty);
                }
                return proxy;
            }
        }

        /// <summary>
        /// 同步投递. 投递前先复制名单, 所以处理通知时注册或移除中介者只影响下一条通知.
        /// </summary>
        public void SendNotification(string name, object data)
        {
            IMediator[] receivers;
            lock (m_Lock)
            {
                List<IMediator> list;
                // A null name, an unknown name or a list emptied by removals returns here before
                // any Notification is built.
                if (name == null || !m_Observers.TryGetValue(name, out list) || list.Count == 0)
                {
                    return;
                }
                receivers = list.ToArray();
            }
            Notification notification = new Notification(name, data);
            foreach (IMediator mediator in receivers)
            {
                // An exception from a handler stops delivery to the mediators after it and reaches
                // the caller.
                mediator.HandleNotification(notification);
            }
        }
    }
}
