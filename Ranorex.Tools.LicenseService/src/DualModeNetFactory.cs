using System.Net;
using System.Net.Sockets;

namespace Ranorex.Tools.LicenseService
{
    /// <summary>
    /// Creates the sockets of the license server on the IPv6 any address in dual mode,
    /// so they accept IPv6 and IPv4 clients on one port.
    /// </summary>
    internal static class DualModeNetFactory
    {
        public static UdpClient CreateLicenseManagerUdpClient(int port)
        {
            var udp = new UdpClient(AddressFamily.InterNetworkV6);
            udp.Client.DualMode = true;
            udp.Client.Bind(new IPEndPoint(IPAddress.IPv6Any, port));
            return udp;
        }

        public static TcpListener CreateTcpListener(int port)
        {
            var listener = new TcpListener(IPAddress.IPv6Any, port);
            listener.Server.DualMode = true;
            return listener;
        }
    }
}
