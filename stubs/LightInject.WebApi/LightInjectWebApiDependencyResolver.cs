// Stands in for LightInject.WebApi's dependency resolver (not served).
using System;
using System.Collections.Generic;
using System.Web.Http.Dependencies;

namespace LightInject
{
    /// <summary>
    /// BeginScope returns this resolver, opening no per-request scope as LightInject.WebApi does.
    /// </summary>
    public class LightInjectWebApiDependencyResolver : IDependencyResolver
    {
        private readonly IServiceContainer serviceContainer;

        public LightInjectWebApiDependencyResolver(IServiceContainer serviceContainer)
        {
            this.serviceContainer = serviceContainer;
        }

        public object GetService(Type serviceType) => serviceContainer.TryGetInstance(serviceType);

        public IEnumerable<object> GetServices(Type serviceType) => serviceContainer.GetAllInstances(serviceType);

        public IDependencyScope BeginScope() => this;

        public void Dispose()
        {
        }
    }
}
