// Stand-in of the IDE host's service manager (ICSharpCode.Core, the IDE framework the add-ins plug into; no registry
// serves it): the host's services by type.
using System;
using System.Collections.Generic;

namespace ICSharpCode.Core.Services
{
    public class ServiceManager : IServiceProvider
    {
        readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        static readonly ConsoleServices consoleServices = new ConsoleServices();

        public static ServiceManager Instance { get; } = new ServiceManager();

        public IMessageService MessageService => GetService(typeof(IMessageService)) as IMessageService ?? consoleServices;

        public ILoggingService LoggingService => GetService(typeof(ILoggingService)) as ILoggingService ?? consoleServices;

        public void AddService(Type serviceType, object service)
        {
            lock (services)
            {
                services[serviceType] = service;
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
