/*
 * Finds devices by broadcasting an XML-RPC DiscoveryRequest over UDP from every active IPv4
 * address, to the configured port and to each auxiliary default port. Replies are read
 * asynchronously on the sending sockets, parsed into EndpointInformation, de-duplicated and
 * reported through DeviceDiscoveredEvent. A background thread per run resends the request every
 * second until the timeout passes or a newer run starts. It then closes that run's sockets and, if
 * its run is still current, clears state and raises DiscoverFinished. The discoveryRun counter
 * keeps a superseded run's thread from touching the newer run. Events are marshalled synchronously
 * to the context captured at construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using NLog;
using Ranorex.Core.Remoting;
using Ranorex.Libs.Threading;
using Ranorex.Plugin.Mobile.Utils;
using Ranorex.Plugin.Mobile.XmlRpc;

namespace Ranorex.Plugin.Mobile.Discovery
{
    using DateTime = System.DateTime;
    class DeviceDiscoveryClient : IDeviceDiscoveryService
    {
        /// <summary>
        /// Pairs a socket with an address. Endpoint is a field, not a property, because it is
        /// passed by ref to EndReceive, which overwrites it with the sender's address.
        /// </summary>
        private class DiscoveryEndpoint
        {
            public UdpClient Client { get; set; }
            public IPEndPoint Endpoint;
        }

        /// <summary>
        /// Primary destination port for the broadcast; the auxiliary default ports are always
        /// added.
        /// </summary>
        private readonly int DiscoveryPort;
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private readonly IPAddress ipAddress;
        private readonly SynchronizationContext syncContext;
        private static readonly Encoding encoding = new UTF8Encoding(false /* server doesn't send BOM */);
        private TimeSpan timeout;

        /// <summary>
        /// Replaced with a fresh list on each run and guarded by infosLock, because receive
        /// callbacks add to it on pool threads while Discover reads it.
        /// </summary>
        private IList<IRemoteEndpointInformation> infos;
        private readonly object infosLock = new object();
        /// <summary>
        /// Advanced on each BeginDiscover. The timeout thread compares its captured value against
        /// this to detect that it has been superseded.
        /// </summary>
        private volatile int discoveryRun;
        public bool IsDiscovering { get; private set; }

        /// <summary>
        /// Always replaced with a new list rather than cleared. The timeout thread can therefore
        /// keep its captured reference and still close exactly its own run's sockets.
        /// </summary>
        private List<DiscoveryEndpoint> discoveryEndpoints = new List<DiscoveryEndpoint>();

        public event EventHandler<DeviceDiscoveredEventArgs> DeviceDiscoveredEvent =
            (a, b) => { };

        public event EventHandler DiscoverFinished = (a, b) => { };

        public DeviceDiscoveryClient(IPAddress address, int port)
        {
            ipAddress = address;
            syncContext = SynchronizationContext.Current;
            DiscoveryPort = port;
        }

        /// <summary>
        /// The local event is never signalled, so this always blocks for the whole timeout. It then
        /// returns a copy of the replies gathered so far; later additions do not appear in the
        /// returned list.
        /// </summary>
        public IList<IRemoteEndpointInformation> Discover(TimeSpan timeout)
        {
            BeginDiscover(timeout);
            var waiter = new AutoResetEvent(false);
            waiter.WaitOne(timeout);
            lock (infosLock)
            {
                return infos.ToList();
            }
        }

        public void BeginDiscover(TimeSpan timeout)
        {
            try
            {
                // A restart first closes the running run's sockets; the increment below then makes
                // that run's timeout thread stop within about a second without raising
                // DiscoverFinished.
                if(IsDiscovering)
                {
                    Abort();
                }

                IsDiscovering = true;
                this.timeout = timeout;
                discoveryRun++;
                this.infos = new List<IRemoteEndpointInformation>();
                // The sockets must exist before the first send, and BeginRead only arms receives
                // while IsDiscovering is true, so this order matters.
                discoveryEndpoints = CreateDiscoveryEndpoints();
                SendDiscoveryPacket();
                var discoveryThread = new Thread(CheckTimeout)
                {
                    IsBackground = true
                };
                discoveryThread.Start();
                BeginRead();
            }
            catch (DiscoveryProtocolMismatchException exc)
            {
                // Failures are logged, not thrown, so callers see no error. Discover then returns
                // whatever the list holds.
                logger.Warn(new LogMessageGenerator(() => exc + ""));
            }
            catch (Exception exc)
            {
                logger.Warn(new LogMessageGenerator(() => exc + ""));
            }
        }

        /// <summary>
        /// Closing the sockets ends their pending receives with ObjectDisposedException, which the
        /// callback swallows. discoveryRun is not advanced, so the run's timeout thread still ends
        /// at its timeout and raises DiscoverFinished then.
        /// </summary>
        public void Abort()
        {
            if (IsDiscovering)
            {
                foreach (DiscoveryEndpoint endpoint in discoveryEndpoints)
                {
                    try
                    {
                        endpoint.Client.Close();
                    }
                    catch (Exception exc)
                    {
                        logger.Warn(new LogMessageGenerator(() => exc + ""));
                    }
                }
                discoveryEndpoints = new List<DiscoveryEndpoint>();
            }

            IsDiscovering = false;
        }

        private static DateTime Now
        {
            get { return Core.BaseServices.Time.UtcNow; }
        }

        /// <summary>
        /// Binds one broadcast-enabled UDP socket per IPv4 unicast address on each interface that
        /// is Up. Each socket uses a port from NetUtils.GetNextFreeUdpPort given
        /// DefaultDiscoveryPort. An error on one interface is logged and the remaining interfaces
        /// are still tried. An empty result means nothing is sent or read, and the run simply times
        /// out.
        /// </summary>
        private static List<DiscoveryEndpoint> CreateDiscoveryEndpoints()
        {
            List<DiscoveryEndpoint> endpoints = new List<DiscoveryEndpoint>();

            foreach (NetworkInterface networkInterface in NetworkInterface.GetAllNetworkInterfaces())
            {
                try
                {
                    if (networkInterface.GetIPProperties() == null ||
                        networkInterface.OperationalStatus != OperationalStatus.Up)
                    {
                        continue;
                    }
                    
                    foreach (UnicastIPAddressInformation addressInfo in
                        networkInterface.GetIPProperties().UnicastAddresses)
                    {
                        // IPv6 is not supported at the moment since endpoint discovery only works for IPv4,
                        // therefore we ignore it here as well to avoid warnings during the bind.
                        if (addressInfo.Address.AddressFamily == AddressFamily.InterNetwork)
                        {
                            int listeningPort = NetUtils.GetNextFreeUdpPort(EndpointInformation.DefaultDiscoveryPort);
                            IPEndPoint endpoint = new IPEndPoint(addressInfo.Address, listeningPort);
                            UdpClient udpClient = new UdpClient(endpoint);
                            // The Broadcast option is required to send to the broadcast address.
                            // DontRoute keeps the datagram on the directly attached network.
                            udpClient.Client.SetSocketOption(SocketOptionLevel.Socket,
                                SocketOptionName.Broadcast, 1);
                            udpClient.Client.SetSocketOption(SocketOptionLevel.Socket,
                                SocketOptionName.DontRoute, 1);
                            endpoints.Add(
                                new DiscoveryEndpoint
                                {
                                    Client = udpClient,
                                    Endpoint = endpoint
                                });
                        }
                    }
                }
                catch (Exception exc)
                {
                    logger.Warn(new LogMessageGenerator(() => exc + ""));
                }
            }

            return endpoints;
        }

        /// <summary>
        /// Returns null for an empty property set and for any reply missing a required key or
        /// carrying a value of the wrong type, since the direct casts throw and are caught here.
        /// Only RxServiceDiscoveryPort (default DefaultDiscoveryPort) and Metadata (default empty)
        /// are optional. Each parsed device is marked enabled and temporary.
        /// </summary>
        private static IRemoteEndpointInformation ParseInfo(String payload)
        {
            try
            {
                MethodResponse response = XmlRpcSerializer.Deserialize(payload);
                Dictionary<string, Object> values = XmlRpcSerializer.ExtractProperties(response);
                if (values.Count == 0)
                {
                    return null;
                }
                String name = ((String)values["DeviceName"]).Trim();
                int remoteResponsePort = (int)values["RxServicePort"];
                bool enabled = true;
                bool temporary = true;
                String hostName = ((String)values["HostAddress"]).Trim();
                String version = ((String)values["RxVersion"]).Trim();
                String mobilePlatform = ((String)values["RxPlatform"]).Trim();
                String osversion = ((String)values["OsVersionName"]).Trim();
                String osversionnumber = ((String)values["OsVersionNumber"]).Trim();
                object discoveryPortObj;
                values.TryGetValue("RxServiceDiscoveryPort", out discoveryPortObj);
                int discoveryPort = discoveryPortObj != null ? (int)discoveryPortObj : EndpointInformation.DefaultDiscoveryPort;
                object metadataObj;
                values.TryGetValue("Metadata", out metadataObj);
                string metadata = metadataObj != null ? ((string)metadataObj) : string.Empty;

                Platform platform = Platform.Create(mobilePlatform, version, osversion, osversionnumber);
                return new EndpointInformation(name, hostName, discoveryPort, remoteResponsePort, enabled, temporary, platform, RemoteConnectionType.Network, metadata);
            }
            catch (Exception exc)
            {
                logger.Warn(new LogMessageGenerator(() => "Invalid Discovery response received. " + exc));
                return null;
            }
        }

        private void SendDiscoveryPacket()
        {
            var methodCall = MethodCallFactory.CreateMethodCall("DiscoveryRequest");
            // The request is serialized twice: once as text for the log and once as the bytes
            // actually sent.
            String xmlRpc = XmlRpcSerializer.SerializeToString(methodCall);

            logger.Info("Discovering devices: {0}", xmlRpc);

            byte[] byteBuffer = XmlRpcSerializer.SerializeToByteArray(methodCall);

            SendDiscoveryPacket(DiscoveryPort, byteBuffer);

            foreach (int port in EndpointInformation.AuxiliaryDefaultPort)
            {
                SendDiscoveryPacket(port, byteBuffer);
            }
        }

        /// <summary>
        /// Every socket sends the same bytes to the limited broadcast address, so the request goes
        /// out through each bound local address. Send exceptions propagate to the caller.
        /// </summary>
        private void SendDiscoveryPacket(int destinationPort, byte[] content)
        {
            IPEndPoint serverEndpoint = new IPEndPoint(IPAddress.Broadcast, destinationPort);
            foreach (var endpoint in discoveryEndpoints)
            {
                endpoint.Client.Send(content, content.Length, serverEndpoint);
            }
        }

        private void BeginRead()
        {
            try
            {
                if (IsDiscovering)
                {
                    foreach (var endpoint in discoveryEndpoints)
                    {
                        // One pending receive per socket; the callback re-arms it after each
                        // datagram.
                        endpoint.Client.BeginReceive(BeginReceiveCallback, endpoint);
                    }
                }
            }
            catch (Exception)
            {
                // Log an exception here--seems to happen sometimes on program exit
                logger.Warn("Cannot read from discovery read socket, because the socket is already disposed.");
            }
        }

        private void CheckTimeout()
        {
            // Run and sockets are captured at thread start, so a later BeginDiscover replacing the
            // shared fields does not redirect this thread.
            int run = discoveryRun;
            List<DiscoveryEndpoint> runEndpoints = discoveryEndpoints;
            try
            {
                DateTime startTime = Now;
                // Example: with a 5-second timeout the checks at about 0 to 5 seconds pass, giving
                // resends near 1 to 6 seconds; the check at 6 seconds ends the loop.
                while (run == discoveryRun && (Now - startTime) <= this.timeout)
                {
                    Ranorex.Libs.Threading.ThreadOps.TracedSleep(1000);
                    try
                    {
                        SendDiscoveryPacket();
                    }
                    catch (Exception exc)
                    {
                        logger.Warn(new LogMessageGenerator(() => "Failure while cyclic sending of discovery packet. " + exc));
                    }
                }
            }
            catch (Exception exc)
            {
                logger.Warn(new LogMessageGenerator(() => "Fatal error while discovery. " + exc));
            }
            finally
            {
                foreach (DiscoveryEndpoint endpoint in runEndpoints)
                {
                    endpoint.Client.Close();
                }
                // Only the current run resets the shared state and reports finished; a superseded
                // run just closes its own sockets.
                if (run == discoveryRun)
                {
                    discoveryEndpoints = new List<DiscoveryEndpoint>();
                    IsDiscovering = false;
                    FireDiscoveryFinishedEvent();
                }
            }
        }

        private void BeginReceiveCallback(IAsyncResult result)
        {
            try
            {
                DiscoveryEndpoint endpoint = (DiscoveryEndpoint)result.AsyncState;
                // EndReceive overwrites the shared endpoint field with the sender's address; only
                // the payload is used afterwards.
                byte[] data = endpoint.Client.EndReceive(result, ref endpoint.Endpoint);
                string payload = encoding.GetString(data, 0, data.Length);
                logger.Trace("Discovery data received: {0}", payload);
                EndpointInformation info = (EndpointInformation)ParseInfo(payload);
                
                bool added = false;
                lock (infosLock)
                {
                    // Duplicates are detected with List.Contains, so this relies on
                    // EndpointInformation equality. A device that answers every second is reported
                    // only once per run.
                    if (null != info && !infos.Contains(info))
                    {
                        infos.Add(info);
                        added = true;
                    }
                }
                // The event is raised outside the lock, so synchronously marshalled handlers never
                // run while infosLock is held.
                if (added)
                {
                    FireDeviceDiscoveredEvent(info);
                }
                // Receive next datagram
                endpoint.Client.BeginReceive(BeginReceiveCallback, endpoint);
            }
            catch (ObjectDisposedException)
            {
            }
            catch (Exception exc)
            {
                // Any other error is logged, and this socket is not re-armed, so it receives
                // nothing more in this run.
                logger.Warn(new LogMessageGenerator(() => "Failed to receive discovery packet. " + exc));
            }
        }

        private void FireDeviceDiscoveredEvent(EndpointInformation info)
        {
            if (syncContext != null)
            {
                // Send blocks the receive thread until the handlers finish on the captured
                // context; no further datagram is read on this socket meanwhile.
                syncContext.Send(s => DeviceDiscoveredEvent(this, s as DeviceDiscoveredEventArgs), new DeviceDiscoveredEventArgs(info));
            }
            else
            {
                DeviceDiscoveredEvent(this, new DeviceDiscoveredEventArgs(info));
            }
        }

        private void FireDiscoveryFinishedEvent()
        {
            if (syncContext != null)
            {
                syncContext.Send(s => DiscoverFinished(this, EventArgs.Empty), null);
            }
            else
            {
                DiscoverFinished(this, EventArgs.Empty);
            }
        }
    }

    public class DiscoveryException : Exception
    {
        public DiscoveryException(String message, Exception inner)
            : base(message, inner)
        {
        }
    }

    /// <summary>
    /// Carries the device name and protocol version alongside a fixed message; BeginDiscover
    /// catches it separately but logs it the same way as any other exception.
    /// </summary>
    public class DiscoveryProtocolMismatchException : DiscoveryException
    {
        public DiscoveryProtocolMismatchException(String devicename, String version, Exception inner)
            : base("DiscoveryProtocolMismatch", inner)
        {
            this.DeviceName = devicename;
            this.ProtocolVersion = version;
        }

        public String DeviceName { get; private set; }

        public String ProtocolVersion { get; private set; }
    }
}
