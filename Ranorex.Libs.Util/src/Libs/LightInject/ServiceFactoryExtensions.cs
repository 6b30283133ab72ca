/*
 * Typed shortcuts over IServiceFactory: each passes typeof(TService) to the matching non-generic
 * call and casts the object result back to TService.
 */
namespace Ranorex.Libs.LightInject
{
    using System.Collections.Generic;
    using System.Linq;

    internal static class ServiceFactoryExtensions
    {
        public static TService GetInstance<TService>(this IServiceFactory factory)
        {
            // The cast throws InvalidCastException when the resolved object is not a TService.
            return (TService)factory.GetInstance(typeof(TService));
        }

        public static TService GetInstance<TService>(this IServiceFactory factory, string serviceName)
        {
            return (TService)factory.GetInstance(typeof(TService), serviceName);
        }

        /// <summary>
        /// Returns default(TService) when nothing is registered.
        /// </summary>
        public static TService TryGetInstance<TService>(this IServiceFactory factory)
        {
            // For a reference type, an unregistered service gives null through the cast.
            return (TService)factory.TryGetInstance(typeof(TService));
        }

        public static IEnumerable<TService> GetAllInstances<TService>(this IServiceFactory factory)
        {
            // Cast is lazy, so elements are converted only as the sequence is enumerated.
            return factory.GetAllInstances(typeof(TService)).Cast<TService>();
        }
    }
}
