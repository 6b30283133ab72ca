/*
 * Coordinates remote plugins and their endpoints. Plugins are registered, and endpoints are added,
 * removed, updated or reconnected by their info. GetAll groups runtime endpoints per plugin. The
 * service also tracks which endpoint is the current root, which can be set by endpoint or by name
 * and reset to localhost. It raises weak events when the endpoints or the active root change.
 */
using Ranorex.Common.Types;
using Ranorex.Libs;
using System;
using System.Collections.Generic;

namespace Ranorex.Core.Remote.Service
{
    internal interface IRemotePluginService
    {
        IEnumerable<TechInfo> Technologies { get; }
        IAddEndpointControl CreateAddEndpointControl(TechInfo tech);
        IEndpointDetailsControl CreateEndpointDetails(RuntimeEndpoint endpoint);
        IEndpointEditDetailsControl CreateEndpointEditDetails(RuntimeEndpoint endpoint, Action navigateBack);
        IDictionary<RemotePlugin, IEnumerable<RuntimeEndpoint>> GetAll();

        bool EndpointsConfigured { get; }
        bool IsCurrentRootARemote { get; }
        /// <summary>
        /// ActiveRemote is wrapped in Opt, so having no active remote is a valid state.
        /// </summary>
        Opt<RuntimeEndpoint> ActiveRemote { get; }

        void Register(RemotePlugin plugin);
        void Init();

        void Add(RemotePlugin plugin, IEndpointInfo info);
        void Remove(IEndpointInfo info);
        void Update(IEndpointInfo info);
        void Reconnect(IEndpointInfo info);
        void DisconnectAllEndpoints();

        IWeakEventSource<EventArgs> EndpointsChanged { get; }
        IWeakEventSource<EventArgs> ActiveRootChanged { get; }

        Opt<FlavorElement> GetActiveRemoteRootFlavorElement();
        void MakeCurrentRoot(RuntimeEndpoint endpiont);
        void ResetCurrentRootToLocalhost();
        bool IsCurrentRoot(RuntimeEndpoint endpoint);
        void MakeCurrentRoot(Name endpointName);

        bool IsOnMobileRemote { get; }
        bool IsOnLocalHost { get; }
    }
}
