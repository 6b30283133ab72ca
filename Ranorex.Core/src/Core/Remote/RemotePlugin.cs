/*
 * Declares what a remote-device plugin must supply: its technology, controls for adding, showing
 * and editing endpoints, live endpoints built from stored info, and the root element for an
 * endpoint.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Core.Remote
{
    abstract class RemotePlugin : Plugin
    {       
        protected Func<IEnumerable<IEndpoint>> getAll;

        public RemotePlugin(string name, string description, string url) : base(name, description, url)
        {
        }

        public abstract TechInfo Technology { get; }

        public abstract IAddEndpointControl CreateAddEndpointControl();

        public abstract IEndpointDetailsControl CreateEndpointDetails(RuntimeEndpoint runtimeEndpoint);
        public abstract IEndpointEditDetailsControl CreateEndpointEditDetails(RuntimeEndpoint runtimeEndpoint, Action navigateBack);

        /// <summary>
        /// RuntimeEndpoint.ConnectAsync calls this on each connect and then connects the returned
        /// endpoint.
        /// </summary>
        public abstract IEndpoint Create(IEndpointInfo info);
        
        public abstract FlavorElement CreateRootFlavorElement(IEndpoint endpoint);
    }
}
