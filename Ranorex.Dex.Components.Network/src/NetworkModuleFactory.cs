/*
 * Starts the agent's REST server on Web API self-host and wires its controllers to a LightInject
 * container. The constructor registers the controllers found by CustomAssemblyResolver.
 * RegisterCurrentAgent supplies the Func<IAgentControllerApi> those controllers take, and it has
 * to run before requests reach them. StartAsync builds and opens the server, then makes the agent
 * discoverable over UDP broadcast in the background without waiting.
 */
using System.Threading.Tasks;
using System.Web.Http.SelfHost;
using System.Net.NetworkInformation;
using System.Linq;
using NetworkCommsDotNet.Tools;
using LightInject;
using System.Threading;
using Ranorex.Dex.Common.Extensions;
using Ranorex.Dex.Infrastructure;
using System;
using NetworkCommsDotNet;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Web.Http;

namespace Ranorex.Dex.Components.Network
{
    /// <summary>
    /// Spawns a Http server capable of serving REST requests
    /// </summary>
    internal sealed class NetworkModuleFactory : INetworkModuleFactory
    {
        private readonly IServiceContainer container;

        public NetworkModuleFactory(IServiceContainer container)
        {
            this.container = container;
            MakeControllersAvailable();
        }

        private void MakeControllersAvailable()
        {
            container.RegisterApiControllers(CustomAssemblyResolver.GetControllerAssemblies().ToArray());
        }

        
        public async Task<IDisposable> StartAsync(NetworkModuleConfiguration configuration)
        {
            return await InitRestControllerAsync(configuration);
        }

        public void RegisterCurrentAgent(IAgentControllerApi a)
        {
            // Controllers take this factory and call it on each request.
            container.RegisterInstance<Func<IAgentControllerApi>>(() => a);
        }

        private async Task<HttpSelfHostServer> InitRestControllerAsync(NetworkModuleConfiguration configuration)
        {   
            var config = new HttpSelfHostConfiguration(configuration.BaseAddress);
            config.AllowLargePayload()
                .AddRanorexRoutes()
                .EnsureRanorexWebApiAssembliesGetLoaded()
                .SetJsonAsTheDefaultFormat();

            if (configuration.IncludeErrorDetails) {
                config.IncludeErrorDetailPolicy = IncludeErrorDetailPolicy.Always;
            }
            // The container is connected before the server opens, so the first request already
            // builds controllers through it.
            container.EnableWebApi(config);

            var server = new HttpSelfHostServer(config);

            await server.OpenAsync();

            // The discovery task is not awaited, so the server is returned at once and discovery
            // setup failures are only logged.
            EnableDiscoverableWithRetryAndWriteMessageOnErrorAsync(configuration).Then(IgnoreAsync);

            // Callers stop the server by disposing the returned object.
            return server;
          
        }

        private async Task EnableDiscoverableWithRetryAndWriteMessageOnErrorAsync(NetworkModuleConfiguration configuration)
        {
            try
            {
                if (!await Task.Run(() =>
                    {
                        return EnableDiscoverableWithRetry(configuration);
                    }))
                {
                    RanorexLog.BackgroundTasks.FailedWithMessage("Failed to acquire access to UDP ports.", "Make Agent Discoverable");
                }
            }
            catch (Exception e)
            {
                RanorexLog.BackgroundTasks.Failed(e, "Make Agent Discoverable");
            }
        }

        /// <summary>
        /// Sets the static discovery port range, then tries EnableDiscoverable up to five times,
        /// retrying only on CommsSetupShutdownException; other exceptions reach the caller's log.
        /// The wait grows by one second per attempt and also follows the fifth failure. A full
        /// failure therefore sleeps 5+6+7+8+9 = 35 seconds before returning false.
        /// </summary>
        private bool EnableDiscoverableWithRetry(NetworkModuleConfiguration configuration)
        {
            PeerDiscovery.MinTargetLocalIPPort = configuration.DiscoveryPort.Value;
            PeerDiscovery.MaxTargetLocalIPPort = configuration.DiscoveryPort.Value + NetworkConstants.DiscoveryPortRange;
            for (int i = 0; i < 5; i++)
            {
                try
                {
                    PeerDiscovery.EnableDiscoverable(PeerDiscovery.DiscoveryMethod.UDPBroadcast);
                    return true;
                }
                catch (CommsSetupShutdownException)
                {
                }
                Thread.Sleep(5000 + i * 1000);
            }

            return false;
        }

        private static void IgnoreAsync(Task t)
        {
            
        }

 
    }
}
