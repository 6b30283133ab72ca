using System;

namespace Ranorex.Core.Remoting
{
    /// <summary>
    /// Provides data for the Ranorex.Core.Remoting.DeviceDiscoveredEvent
    /// </summary>
    public class DeviceDiscoveredEventArgs : EventArgs
    {
        /// <summary>
        /// Initialize a new instance of the Ranorex.Core.Remoting.DeviceDiscoveredEventArgs
        /// </summary>
        /// <param name="info">Discovered Device</param>
        public DeviceDiscoveredEventArgs(IRemoteEndpointInformation info)
        {
            if (info == null)
            {
                throw new ArgumentNullException("info");
            }

            this.DeviceInfo = info;
        }

        /// <summary>
        /// The Ranorex.Core.Remoting.RemoteEndpointInformation that has been discovered.
        /// </summary>
        public IRemoteEndpointInformation DeviceInfo { get; private set; }
    }
}
