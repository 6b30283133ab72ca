// Stands in for LightInject.WebApi's container extensions (not served).
using System.Linq;
using System.Reflection;
using System.Web.Http;
using System.Web.Http.Controllers;

namespace LightInject
{
    /// <summary>
    /// With no assemblies given, no controllers are registered here; LightInject.WebApi then scans
    /// the calling assembly.
    /// </summary>
    public static class WebApiContainerExtensions
    {
        public static void RegisterApiControllers(this IServiceRegistry serviceRegistry, params Assembly[] assemblies)
        {
            foreach (var type in assemblies.SelectMany(a => a.GetTypes())
                                           .Where(t => !t.IsAbstract && typeof(IHttpController).IsAssignableFrom(t)))
            {
                serviceRegistry.Register(type, type, new PerRequestLifeTime());
            }
        }

        public static void EnableWebApi(this IServiceContainer serviceContainer, HttpConfiguration httpConfiguration)
        {
            httpConfiguration.DependencyResolver = new LightInjectWebApiDependencyResolver(serviceContainer);
        }
    }
}
