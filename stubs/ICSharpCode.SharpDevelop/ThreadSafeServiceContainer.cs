// Stand-in of the IDE framework's service container (ICSharpCode.SharpDevelop, not served): services by type, shared
// by threads; the workbench registers it with the host's service manager.
using System;
using System.Collections.Generic;

namespace ICSharpCode.SharpDevelop
{
    public class ThreadSafeServiceContainer : IServiceProvider
    {
        readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(Type serviceType, object serviceInstance)
        {
            lock (services)
            {
                services[serviceType] = serviceInstance;
            }
        }

        public object GetService(Type serviceType)
        {
            lock (services)
            {
                return services.TryGetValue(serviceType, out var service) ? service : null;
            }
        }
    }
}
