// Stand-in for the runtime-editor asset (Battlehub.RTCommon): IOC, the registry where the editor's services
// (IRTE, IWindowManager, ...) are registered by type and resolved by the scripts.
using System;
using System.Collections.Generic;

namespace Battlehub.RTCommon
{
    public static class IOC
    {
        private static readonly Dictionary<Type, object> s_instances = new Dictionary<Type, object>();

        public static void Register<T>(T instance)
        {
            s_instances[typeof(T)] = instance;
        }

        /// <summary>Removes the registration of T if it is still this instance.</summary>
        public static void Unregister<T>(T instance)
        {
            if (s_instances.TryGetValue(typeof(T), out object current) && ReferenceEquals(current, instance))
            {
                s_instances.Remove(typeof(T));
            }
        }

        /// <summary>The instance registered for T, or null (default) when none is.</summary>
        public static T Resolve<T>()
        {
            return s_instances.TryGetValue(typeof(T), out object instance) ? (T)instance : default(T);
        }
    }
}
