// Stands in for NetworkCommsDotNet.Tools.PeerDiscovery (library not served): a discoverable peer listens on the
// first free UDP port of the target range and answers every probe with its peer id.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace NetworkCommsDotNet.Tools
{
    public static class PeerDiscovery
    {
        public enum DiscoveryMethod
        {
            UDPBroadcast
        }

        public static int MinTargetLocalIPPort { get; set; }

        public static int MaxTargetLocalIPPort { get; set; }

        private static readonly byte[] PeerId = Guid.NewGuid().ToByteArray();
        private static UdpClient listener;

        /// <summary>
        /// The discovery method argument is not read: the stub always listens on UDP, while the
        /// library picks the transport from it.
        /// </summary>
        public static void EnableDiscoverable(DiscoveryMethod discoveryMethod)
        {
            if (listener != null)
                return;

            for (var port = MinTargetLocalIPPort; port <= MaxTargetLocalIPPort; port++)
            {
                try
                {
                    listener = new UdpClient(port);
                    Task.Run(() => Answer(listener));
                    return;
                }
                catch (SocketException)
                {
                }
            }

            throw new CommsSetupShutdownException($"No free UDP port in {MinTargetLocalIPPort}..{MaxTargetLocalIPPort}.");
        }

        private static void Answer(UdpClient client)
        {
            try
            {
                while (true)
                {
                    var remote = new IPEndPoint(IPAddress.Any, 0);
                    client.Receive(ref remote);
                    client.Send(PeerId, PeerId.Length, remote);
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }
    }
}
