/*
 * Resolves services by type, optionally narrowed by a service name and given explicit arguments.
 * TryGetInstance variants sit alongside GetInstance, and the interface also has GetAllInstances
 * for a type, Create for building a type, and BeginScope for opening a Scope.
 */
namespace Ranorex.Libs.LightInject
{
    using System;
    using System.Collections.Generic;

    internal interface IServiceFactory
    {
        Scope BeginScope();

        object GetInstance(Type serviceType);

        object GetInstance(Type serviceType, object[] arguments);

        object GetInstance(Type serviceType, string serviceName, object[] arguments);
        
        object GetInstance(Type serviceType, string serviceName);
        
        object TryGetInstance(Type serviceType);

        object TryGetInstance(Type serviceType, string serviceName);
        
        IEnumerable<object> GetAllInstances(Type serviceType);

        object Create(Type serviceType);
    }
}
