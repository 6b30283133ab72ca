/*
 * Finds agents on the local network through NetworkCommsDotNet peer discovery and reports each one
 * that passes a web API check. DiscoverAgentsAsync sets the library's static discovery settings,
 * subscribes a handler, sends a UDP broadcast plus a unicast sweep, waits for the given time and
 * then tears everything down. Each reply endpoint is validated on its own background task. That
 * task deduplicates it, maps it to an API location through the caller's createRemoteInfo, checks
 * it over https and then http, and passes it to onDiscovered only while the run is still active.
 * Exceptions caught in these steps are written to the console or dropped.
 */
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Extensions;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Util;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using NetworkCommsDotNet;
using static NetworkCommsDotNet.Tools.PeerDiscovery;
using NetworkCommsDotNet.Connections;
using NetworkCommsDotNet.Tools;
using NetworkCommsDotNet.Connections.UDP;
using NetworkCommsDotNet.DPSBase;
using NetworkCommsDotNet.Tools.StreamTools;
using System.Net.NetworkInformation;
using System.IO;

namespace Ranorex.Dex.Components.Network
{
    internal sealed class DiscoveryRequest
    {
        private readonly IUserId userId;
        private readonly SyncAction<NetworkEndpointInfo> onDiscovered;
        private readonly Func<System.Net.IPEndPoint, Task<Opt<NetworkEndpointInfo>>> createRemoteInfo;
        /// <summary>
        /// Endpoints already queued for validation in this run, guarded by a lock because replies
        /// are handled on concurrent tasks.
        /// </summary>
        private readonly HashSet<IPEndPoint> alreadyHandled = new HashSet<IPEndPoint>();
        private readonly Port discoveryPort;
        /// <summary>
        /// True from the start of DiscoverAgentsAsync until its finally block, and validations that
        /// finish later are not reported.
        /// </summary>
        private bool discoveryRunning;

        public DiscoveryRequest(IUserId userId, SyncAction<NetworkEndpointInfo> onDiscovered, Func<IPEndPoint, Task<Opt<NetworkEndpointInfo>>> createRemoteInfo, Port discoveryPort)
        {
            this.userId = userId;
            this.onDiscovered = onDiscovered;
            this.discoveryPort = discoveryPort;
            this.createRemoteInfo = createRemoteInfo.CheckNotNull("createRemoteInfo");
            // Adds TLS 1.0 through 1.3 to the process-wide ServicePointManager protocols and keeps
            // any already set, so later HTTPS requests in the process may negotiate any of them.
            ServicePointManager.SecurityProtocol |= SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12 | SecurityProtocolType.Tls13;
            ServicePointManager.Expect100Continue = true;
        }

        public async Task DiscoverAgentsAsync(TimeSpan discoverTime)
        {
            PeerDiscovery.PeerDiscoveredHandler peerHandler = (shortGuid, endPoints) =>
            {
                // Each reply lists the peer's endpoints by connection type, and only the UDP ones
                // are passed on for validation.
                HandleValidEndpoints(endPoints[ConnectionType.UDP]);
            };
            try
            {
                discoveryRunning = true;
                // PeerDiscovery settings are static, so these values apply to the whole process
                // and are also written by NetworkModuleFactory.EnableDiscoverableWithRetry. The
                // sweep below treats both ends of the range as inclusive.
                PeerDiscovery.MinTargetLocalIPPort = discoveryPort.Value;
                PeerDiscovery.MaxTargetLocalIPPort = discoveryPort.Value + NetworkConstants.DiscoveryPortRange;
                // The cast drops fractions of a millisecond, so 2.5 ms becomes 2.
                DefaultDiscoverTimeMS = (int)discoverTime.TotalMilliseconds;
                DefaultIPDiscoveryMethod = DiscoveryMethod.UDPBroadcast;
                EnableDiscoverable(DiscoveryMethod.UDPBroadcast);
                OnPeerDiscovered += peerHandler;
                await Task.Run(() =>
                {
                    // The broadcast query's return value is ignored, and replies are taken from
                    // OnPeerDiscovered instead.
                    DiscoverPeers(DiscoveryMethod.UDPBroadcast, 1);
                    var options = new SendReceiveOptions<NullSerializer>();
                    // The empty payload means the packet carries only its PeerDiscovery packet
                    // type.
                    var stream = new StreamSendWrapper(new ThreadSafeStream(new MemoryStream(new byte[0])));
                    // Builds distinct /24 prefixes from the IPv4 DNS server addresses of all
                    // interfaces, so a DNS server a.b.c.d gives the prefix "a.b.c.".
                    var distinctAddresses = NetworkInterface.GetAllNetworkInterfaces().SelectMany(e => e.GetIPProperties().DnsAddresses.Where(e1 => e1.AddressFamily == System.Net.Sockets.AddressFamily.InterNetwork)).Select(e => e.ToString()).Select(e => e.Split('.')[0] + "." + e.Split('.')[1] + "." + e.Split('.')[2] + ".").Distinct();
                    using (var packet = new Packet("PeerDiscovery", stream, options))
                    {
                        foreach (var addressBase in distinctAddresses)
                        {
                            // For each prefix, hosts 1 to 254 each get one packet per port, which
                            // is 254 × (DiscoveryPortRange + 1) packets per prefix.
                            for (var i = 1; i <= 254; i++)
                            {
                                for (var j = NetworkCommsDotNet.Tools.PeerDiscovery.MinTargetLocalIPPort; j <= NetworkCommsDotNet.Tools.PeerDiscovery.MaxTargetLocalIPPort; j++)
                                {
                                    UDPConnection.SendObject<byte[]>(packet, new IPEndPoint(IPAddress.Parse(String.Format("{0}{1}", addressBase, i)), j), options, ApplicationLayerProtocolStatus.Enabled);
                                }
                            }
                        }
                    }
                    stream.ThreadSafeStream.Dispose(true);
                });
                // Keeps the handler subscribed for discoverTime after the sweep, so late replies
                // are still handled.
                await Task.Delay(discoverTime);
                return;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                return;
            }
            finally
            {
                // Runs on success and on failure. It detaches this run's handler, turns off UDP
                // broadcast discoverability, closes every NetworkComms UDP connection, and then
                // marks the run finished so pending validations stop reporting.
                OnPeerDiscovered -= peerHandler;
                DisableDiscoverable(DiscoveryMethod.UDPBroadcast);
                NetworkComms.CloseAllConnections(ConnectionType.UDP);
                discoveryRunning = false;
            }
        }

        private void HandleValidEndpoints(List<System.Net.EndPoint> machineEndpoints)
        {
            foreach (System.Net.EndPoint ep in machineEndpoints)
            {
                // Endpoints that are not IPEndPoint become null here, and ValidateIPEndpointAsync
                // skips them.
                var ipe = ep as System.Net.IPEndPoint;
                StartValidateIPEndpointAsync(ipe);
            }
        }

        private void StartValidateIPEndpointAsync(IPEndPoint ipe)
        {
            // The task is not awaited, so validation can outlast DiscoverAgentsAsync and its
            // errors stay inside ValidateIPEndpointAsync.
            Task.Run<Task>(async () => await ValidateIPEndpointAsync(ipe));
        }

        private async Task ValidateIPEndpointAsync(IPEndPoint ipe)
        {
            try
            {
                // The check and the add happen under one lock, so two replies from the same
                // address and port start only one validation.
                lock (alreadyHandled)
                {
                    if (ipe != null && !alreadyHandled.Contains(ipe))
                    {
                        alreadyHandled.Add(ipe);
                    }
                    else
                    {
                        return;
                    }
                }

                // createRemoteInfo turns the replying UDP endpoint into the agent's API location,
                // and None ends handling for this endpoint.
                var answerUri = await createRemoteInfo(ipe);
                if (!answerUri.HasValue) return;

                answerUri = await ValidateAgentEndpointAsync(answerUri.Value.Location);
                if (answerUri.HasValue && discoveryRunning)
                {
                    onDiscovered.Raise(answerUri.Value);
                }
            }
            catch (Exception e)
            {
               Console.WriteLine(e.Message);
            }
        }

        private async Task<Opt<NetworkEndpointInfo>> ValidateAgentEndpointAsync(Uri iru)
        {
            try
            {
                var builder = new UriBuilder(iru);
                builder.Scheme = "https";

                var agentWebApi = new ValidateAgentWebApi(userId, builder.Uri);
                var otext = await agentWebApi.ValidateAsync();
                if (!otext.HasValue)
                {
                    builder.Scheme = "http";
                    var req = new ValidateAgentWebApi(userId, builder.Uri);
                    otext = await req.ValidateAsync();
                }
                if (otext.HasValue)
                {
                    return builder.Uri.ToNetworkEndpointInfo(otext).ToOpt();
                }
            }
            catch
            {
            }

            return Opt<NetworkEndpointInfo>.None;
        }

    }
}
