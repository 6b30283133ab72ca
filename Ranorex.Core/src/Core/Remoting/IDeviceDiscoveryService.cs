using System;
using System.Collections.Generic;

namespace Ranorex.Core.Remoting
{
    /// <summary>
    /// Interface for a device discovery service.
    /// </summary>
    public interface IDeviceDiscoveryService
    {
        /// <summary>Weak event handler raised upon device discovery
        /// </summary>
        event EventHandler<DeviceDiscoveredEventArgs> DeviceDiscoveredEvent;
        /// <summary>Event handler raised when discovery is finished</summary>
        event EventHandler DiscoverFinished;

        /// <summary>Discovery state</summary>
        bool IsDiscovering { get; }

        /// <summary>Start asynchronous discovery</summary>
        /// <param name="timeout">Time interval before discovery is aborted</param>
        void BeginDiscover(TimeSpan timeout);

        /// <summary>Start synchronous discovery</summary>
        /// <param name="timeout">Time interval before discovery is aborted</param>
        /// <returns>list of all discovered devices</returns>
        IList<IRemoteEndpointInformation> Discover(TimeSpan timeout);

        /// <summary>Aborts the discovery process</summary>
        void Abort();
    }
}
