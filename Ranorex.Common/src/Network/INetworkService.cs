using System.Net;
using System.Net.NetworkInformation;
using Ranorex.Common.Types;

namespace Ranorex.Common.Network
{
    /// <summary>
    /// Information about this machine in the network.
    /// </summary>
    public interface INetworkService
    {
        Name HostName { get; }

        PhysicalAddress MacAddress { get; }

        IPAddress HostAddress { get; }
    }
}
