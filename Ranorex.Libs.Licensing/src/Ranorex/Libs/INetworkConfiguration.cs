using System;
using System.Net;

namespace Ranorex.Libs {
    /// <summary>
    /// Base interface for network configuration objects used by ubctrl to send broadcast messages to every single ubctrl of the cluster located in the network.
    /// </summary>
    interface INetworkConfiguration {
        /// <summary>
        /// Gets The MultiCast address used in ubctrl.
        /// </summary>
        IPAddress MultiCastAddress { get; }

        /// <summary>
        /// Is ipv6 enabled?
        /// </summary>
        bool IPv6Enabled { get; }

        /// <summary>
        /// Timeout for the send and receive operations in seconds.
        /// </summary>
        TimeSpan BroadcastTimeout { get; }
    }    //INetworkconfiguration
}  //Ranorex.Libs
