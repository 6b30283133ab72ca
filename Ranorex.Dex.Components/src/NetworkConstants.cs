/*
 * Holds the default API and discovery ports, the discovery port range, the protocol scheme and the
 * files resource name used by the network components.
 */
using Ranorex.Common.Types;

namespace Ranorex.Dex.Components
{
    public static class NetworkConstants
    {
        public static readonly Port DefaultApiPort = new Port(8081);
        public static readonly Port DefaultDiscoveryPort = new Port(10000);
        public static readonly int DiscoveryPortRange = 200;

        public static readonly string Protocol = "http";

        public const string FilesResourceName = "Files";
    }
}
