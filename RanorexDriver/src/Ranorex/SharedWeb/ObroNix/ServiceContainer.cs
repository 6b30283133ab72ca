using System;
using System.Collections.Generic;

namespace Ranorex.SharedWeb.ObroNix
{
    /// <summary>
    /// Minimal process-wide service container; registrations are keyed by type.
    /// </summary>
    public static class ServiceContainer
    {
        /// <summary>
        /// Registering the same type again replaces the earlier instance; lookups are by the exact
        /// generic type argument, not by any base or interface type.
        /// </summary>
        private static readonly Dictionary<Type, object> services = new Dictionary<Type, object>();
        private static readonly object gate = new object();

        public static void Register<T>(T instance)
        {
            lock (gate)
                services[typeof(T)] = instance;
        }

        public static T Get<T>()
        {
            // An unregistered type yields default(T), which is null for reference types, so
            // callers must handle a missing service.
            lock (gate)
                return services.TryGetValue(typeof(T), out var o) ? (T)o : default;
        }

        /// <summary>
        /// Dispose every registered service that is disposable, then drop all
        /// registrations.
        /// </summary>
        public static void DisposeAll()
        {
            lock (gate)
            {
                foreach (var o in services.Values)
                    (o as IDisposable)?.Dispose();
                // Clearing happens only after every Dispose call returns, so an exception from one
                // Dispose skips the rest and leaves all registrations in place.
                services.Clear();
            }
        }
    }
}
