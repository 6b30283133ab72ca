/*
 * Extension methods on RemoteEndpointFactory that create mobile endpoints and register them with
 * the shared remote plugin service. Creating an endpoint first removes any registered endpoint
 * with the same display name, then builds an iOS or Android plugin endpoint and adds that plugin
 * to the service. The list methods only forward to the factory.
 */
using System.Collections.Generic;
using System.Linq;
using Ranorex.Core.Remote;
using Ranorex.Core.Remote.Service;
using Ranorex.Plugin.Mobile.JalvaLor;

namespace Ranorex.Core
{
    public static class RemoteEndpointFactoryExtensions
    {
        /// <summary>
        /// Service that the delete and create helpers use to remove and add endpoints.
        /// </summary>
        private static IRemotePluginService remoteService = RemotePluginService.Instance;

        /// <summary>
        /// Creates a remote endpoint from <paramref name="info"/>.
        /// If endpoint already exist will be removed.
        /// </summary>
        /// <param name="info">The <see cref="MobileEndpointInfo"/>>.</param>
        /// <returns>An instance of <see cref="IRemoteEndpoint"/>>.</returns>
        public static IRemoteEndpoint CreateMobileEndpoint(this RemoteEndpointFactory factory, MobileEndpointInfo info)
        {
            deleteMobileEndpointIfExist(info);
            // Exact, case-sensitive match: "Ios" gives iOS, while any other value, such as "ios"
            // or "Android", gives Android.
            return info.Platform.Equals("Ios") ? createIosEndpoint(info) : createAndroidEndpoint(info);
        }

        /// <summary>
        /// Gets all registered endpoints.
        /// </summary>
        /// <returns>A list of endpoints.</returns>
        public static IEnumerable<IRemoteEndpoint> GetAllMobileEndpoints(this RemoteEndpointFactory factory)
        {
            return factory.GetAll();
        }

        /// <summary>
        /// Gets all registered endpoints for the given technology.
        /// </summary>
        /// <returns>A list of endpoints.</returns>
        public static IEnumerable<IRemoteEndpoint> GetAllMobileEndpoints(this RemoteEndpointFactory factory, string technology)
        {
            return factory.GetAllByTechnology(technology);
        }

        private static void deleteMobileEndpointIfExist(MobileEndpointInfo info)
        {
            // ToList takes a snapshot so that Remove can change the service while the loop runs.
            // Entries without an endpoint value are skipped, and every match is removed, so
            // duplicates all go.
            foreach (var endpoint in RemotePluginService.Instance.GetAll().SelectMany(mapEntry => mapEntry.Value).Where(runtimeEndpoint => runtimeEndpoint.Endpoint.HasValue).ToList())
                if (((IRemoteEndpoint)endpoint.Endpoint.Value).DisplayName.Equals(info.Name))
                {
                    // The current root is moved to localhost before the endpoint it points at is
                    // removed.
                    if (remoteService.IsCurrentRoot(endpoint)) remoteService.ResetCurrentRootToLocalhost();
                    remoteService.Remove(endpoint.Info);
                }
        }

        private static IRemoteEndpoint createAndroidEndpoint(MobileEndpointInfo info)
        {
            var endpoint = new MobileAndroidRemotePlugin();
            // Create and Add each get their own ToEndpointInfo result, and Create's endpoint is
            // returned.
            var ep = endpoint.Create(info.ToEndpointInfo());
            remoteService.Add(endpoint, info.ToEndpointInfo());
            return ep;
        }

        private static IRemoteEndpoint createIosEndpoint(MobileEndpointInfo info)
        {
            var endpoint = new MobileIosRemotePlugin();
            var ep = endpoint.Create(info.ToEndpointInfo());
            remoteService.Add(endpoint, info.ToEndpointInfo());
            return ep;
        }
    }
}
