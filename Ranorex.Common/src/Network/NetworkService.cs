/*
 * Reports the local host name, a MAC address and an IPv4 address, looking each one up again on
 * every property read.
 */
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;

using Ranorex.Common.Types;

namespace Ranorex.Common.Network
{
	public sealed class NetworkService : INetworkService
	{
		public Name HostName
		{
			get {
				return new Name(Dns.GetHostName());
            }
		}

		public PhysicalAddress MacAddress
		{
			get {
				return GetMacAddress();
            }
		}

        public IPAddress HostAddress
        {
            get {
                return GetLocalIPAddress();
            }
        }

        private static IPAddress GetLocalIPAddress()
        {
            // Picks the first IPv4 address of the host entry; gives null when there is none.
            return Dns
                .GetHostEntry(Dns.GetHostName())
                .AddressList
                .FirstOrDefault(ip => ip.AddressFamily == AddressFamily.InterNetwork);
        }

        private static PhysicalAddress GetMacAddress()
        {
            // Takes the first interface that is up, in the order GetAllNetworkInterfaces returns
            // them; null if none is up.
            return NetworkInterface
                .GetAllNetworkInterfaces()
                .Where(n => n.OperationalStatus == OperationalStatus.Up)
                .Select(n => n.GetPhysicalAddress())
                .FirstOrDefault();
        }
	}
}
