/*
 * Carries the ports, base address and error-detail flag that a network module is started with, all
 * fixed once constructed.
 */
using System;
using Ranorex.Common.Types;

namespace Ranorex.Dex.Components
{
    public class NetworkModuleConfiguration
    {
        public Uri BaseAddress { get; private set; }
        public Port ApiPort { get; private set; }
        public Port DiscoveryPort { get; private set; }
        public bool IncludeErrorDetails { get; private set; }

        public NetworkModuleConfiguration(Port apiPort, Port discoveryPort, string protocol, bool includeErrorDetails = false)
        {
            // The base address is built only from the protocol and API port and always points at
            // localhost, and the discovery port plays no part in it.
            BaseAddress = new Uri($"{protocol}://localhost:{apiPort.Value}/");
            ApiPort = apiPort;
            DiscoveryPort = discoveryPort;
            IncludeErrorDetails = includeErrorDetails;
        }
    }
}
