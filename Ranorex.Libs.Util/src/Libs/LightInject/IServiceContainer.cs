/*
 * Disposable combined registry and factory that can inject properties into an existing instance
 * and check whether a service can be resolved.
 */
namespace Ranorex.Libs.LightInject
{
    using System;

    internal interface IServiceContainer : IServiceRegistry, IServiceFactory, IDisposable
    {
        IScopeManagerProvider ScopeManagerProvider { get; set; }
        
        object InjectProperties(object instance);

        bool CanGetInstance(Type serviceType, string serviceName);
    }
}
