using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Dex.Common.Dto;
using Ranorex.Dex.Common.Extensions;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Infrastructure;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using static System.Text.Encoding;

namespace Ranorex.Dex.Components.Network;

using RL = RanorexLog;

internal sealed class DiscoveryRequestCore
{
  #region Constructors

  /// <summary>
  /// Only createRemoteInfo is null-checked here; the other arguments are stored as given.
  /// </summary>
  public DiscoveryRequestCore(IUserId userId, SyncAction<NetworkEndpointInfo> onDiscovered,
                              Func<IPEndPoint, Task<Opt<NetworkEndpointInfo>>> createRemoteInfo,
                              Port discoveryPort)
  {
    this.userId = userId;
    this.onDiscovered = onDiscovered;
    this.discoveryPort = discoveryPort;
    this.createRemoteInfo = createRemoteInfo.CheckNotNull(nameof(createRemoteInfo));
  }

  #endregion

  #region Public methods

  public async Task DiscoverAgentsAsync(TimeSpan discoverTime)
  {
    try
    {
      // Set before the socket work starts so the send loop and the reply handlers see discovery as
      // active.
      discoveryRunning = true;
      await Task.Run(async () =>
      {
        using var client = new UdpClient();
        client.EnableBroadcast = true;
        // Keep ICMP Port Unreachable replies to probes from surfacing as
        // ConnectionReset errors on the following Receive call.
        DisableUdpConnectionReset(client);
        // Cap how long the send loop can block on a single Send call.
        client.Client.SendTimeout = 50;
        client.Client.Bind(new IPEndPoint(IPAddress.Any, 0));

        // Sending runs on its own task so replies are read while the sweep, which can be long, is
        // still going.
        var sendTask = Task.Run(() => SendDiscoveryProbes(client));
        // The listen loop alternates between two phases inside one task:
        //   1. While the send phase is still running: poll Receive with a short timeout
        //      (SendPhaseReceivePollMs) so the loop notices promptly when sendTask completes.
        //   2. Once the send phase finishes: switch to a single Receive bounded by the
        //      *remaining* discoverTime window, so late replies still arrive.
        // A timeout is normal (nothing arrived in the poll window); exit the loop only when
        // the listen deadline is reached or discovery is cancelled.
        var listenDeadline = DateTime.MaxValue;
        while (discoveryRunning)
        {
          if (sendTask.IsCompleted && listenDeadline == DateTime.MaxValue)
          {
            // The discoverTime window starts only after the last probe, so every probe gets the
            // full window; e.g. 5 s of sending and a 3 s window listen for about 8 s in all.
            listenDeadline = DateTime.UtcNow + discoverTime;
          }

          var listenRemaining = listenDeadline - DateTime.UtcNow;
          if (listenRemaining <= TimeSpan.Zero)
          {
            break;
          }

          // Math.Max keeps the timeout at least 1 ms, because a ReceiveTimeout of 0 would mean
          // wait forever.
          client.Client.ReceiveTimeout = sendTask.IsCompleted
            ? (int)Math.Max(1.0, listenRemaining.TotalMilliseconds)
            : SendPhaseReceivePollMs;
          try
          {
            var remoteEndPoint = new IPEndPoint(IPAddress.Any, 0);
            // The payload is ignored; any datagram marks its sender as a candidate.
            _ = client.Receive(ref remoteEndPoint);
            // Validation is not awaited so a slow HTTP check never stalls the receive loop.
            StartValidateIPEndpointAsync(remoteEndPoint);
          }
          catch (SocketException socketError)
          {
            if (socketError.SocketErrorCode is
                SocketError.ConnectionReset or
                SocketError.NetworkReset or
                SocketError.MessageSize)
            {
              continue;
            }

            if (socketError.SocketErrorCode == SocketError.TimedOut)
            {
              continue;
            }

            // Any other socket error ends listening early, but the send task is still awaited
            // below.
            break;
          }
        }

        try
        {
          // Awaited so a failure in the send task is logged instead of going unobserved.
          await sendTask.ConfigureAwait(false);
        }
        catch (Exception e)
        {
          RL.BackgroundTasks.Failed(e, "Agent Discovery (send probes)");
        }
      }).ConfigureAwait(false);
    }
    catch (Exception e)
    {
      RL.BackgroundTasks.Failed(e, "Agent Discovery");
    }
    finally
    {
      // Cleared on every exit path; this stops remaining sends and keeps late validations from
      // raising onDiscovered.
      discoveryRunning = false;
    }
  }

  /// <summary>
  /// Disables Windows' SIO_UDP_CONNRESET socket option on the given UDP client so that
  /// ICMP Port Unreachable replies from unreachable peers are not translated into a
  /// <see cref="SocketError.ConnectionReset"/> on the next Receive call.
  /// On platforms that do not support the option the failure is only logged, because the
  /// receive loop still treats those errors as non-fatal.
  /// </summary>
  private static void DisableUdpConnectionReset(UdpClient client)
  {
    try
    {
      client.Client.IOControl(
        unchecked((int)0x9800000C), // SIO_UDP_CONNRESET
        new byte[4],                // BOOL FALSE
        null);
    }
    catch (SocketException socketError)
    {
      // The listen loop falls back to treating ConnectionReset as a non-fatal skip.
      RL.BackgroundTasks.FailedWithMessage(
        $"Could not disable SIO_UDP_CONNRESET ({socketError.SocketErrorCode}): {socketError.Message}. " +
        "Falling back to ConnectionReset handling in the receive loop.",
        "Agent Discovery");
    }
    catch (ObjectDisposedException objectDisposed)
    {
      RL.BackgroundTasks.FailedWithMessage(
        "Discovery socket was disposed before SIO_UDP_CONNRESET could be set: " + objectDisposed.Message,
        "Agent Discovery");
    }
  }

  /// <summary>
  /// Sends an empty probe datagram to every discovery target: limited broadcast, per-NIC
  /// subnet broadcasts (where the NIC has a usable IPv4 mask), and every host across the
  /// /24 subnets derived from the known DNS servers.
  /// </summary>
  private void SendDiscoveryProbes(UdpClient client)
  {
    var payload = Array.Empty<byte>();
    var probeCount = 0;
    var sendFailureCount = 0;

    var broadcastTargets = GetBroadcastTargets();
    foreach (var address in broadcastTargets)
    {
      // Each target gets one probe per port in the discovery range, so the probe count is targets
      // times the port count.
      var (sent, failed) = SendToDiscoveryPorts(client, payload, address);
      probeCount += sent;
      sendFailureCount += failed;
    }

    // Unicast sweep over every host of each DNS-derived /24, for agents that broadcast
    // does not reach.
    foreach (var prefix in GetLocalNetworkPrefixes())
    {
      // Hosts 1 to 254 skip the .0 network and .255 broadcast addresses of a /24.
      for (int host = 1; host <= 254; host++)
      {
        if (!IPAddress.TryParse(prefix + host, out var address))
        {
          continue;
        }

        var (sent, failed) = SendToDiscoveryPorts(client, payload, address);
        probeCount += sent;
        sendFailureCount += failed;
      }
    }

    RL.BackgroundTasks.Executed(
      $"Agent discovery: sent {probeCount} probe(s) across {broadcastTargets.Count} broadcast " +
      $"target(s) and DNS-derived subnets; {sendFailureCount} send(s) failed " +
      "(unreachable endpoints during the sweep are expected).");
  }

  /// <summary>
  /// Sends <paramref name="payload"/> to every UDP port in the discovery range on
  /// <paramref name="address"/>. Returns the number of probes successfully submitted to the
  /// socket and the number that failed synchronously (errors are expected - a host may not
  /// actually exist, or the network may be unreachable - and are non-fatal).
  /// </summary>
  private (int Sent, int Failed) SendToDiscoveryPorts(UdpClient client, byte[] payload, IPAddress address)
  {
    var sent = 0;
    var failed = 0;
    // The upper bound is inclusive, so DiscoveryPortRange + 1 ports are probed; e.g. base 5000 and
    // range 3 give 5000 to 5003.
    for (int port = discoveryPort.Value; port <= discoveryPort.Value + NetworkConstants.DiscoveryPortRange; port++)
    {
      // Checked on every port so a finished run stops the sweep within one send.
      if (!discoveryRunning)
      {
        break;
      }

      try
      {
        client.Send(payload, payload.Length, new IPEndPoint(address, port));
        sent++;
      }
      catch (SocketException)
      {
        // Unreachable targets are expected during the sweep.
        failed++;
      }
    }

    return (sent, failed);
  }

  /// <summary>
  /// Targets to broadcast to: the limited broadcast address plus the subnet broadcast
  /// address of every IPv4 address on each active, non-loopback network interface.
  /// </summary>
  private static HashSet<IPAddress> GetBroadcastTargets()
  {
    // The set merges duplicate broadcasts from interfaces that share a subnet.
    var targets = new HashSet<IPAddress> { IPAddress.Broadcast };

    foreach (var networkInterface in NetworkInterface.GetAllNetworkInterfaces())
    {
      // A failure on one interface is logged and the others are still used.
      try
      {
        if (networkInterface.OperationalStatus != OperationalStatus.Up)
        {
          continue;
        }

        if (networkInterface.NetworkInterfaceType == NetworkInterfaceType.Loopback)
        {
          continue;
        }

        foreach (var unicastAddress in networkInterface.GetIPProperties().UnicastAddresses)
        {
          // IPv4 only.
          if (unicastAddress.Address.AddressFamily != AddressFamily.InterNetwork)
          {
            continue;
          }

          var mask = unicastAddress.IPv4Mask;
          if (mask == null)
          {
            continue;
          }

          var address = unicastAddress.Address.GetAddressBytes();
          var subnetMask = mask.GetAddressBytes();
          if (address.Length != 4 || subnetMask.Length != 4)
          {
            continue;
          }

          // Subnet broadcast = the address with all host bits set.
          var broadcast = new byte[4];
          for (int i = 0; i < 4; i++)
          {
            broadcast[i] = (byte)(address[i] | ~subnetMask[i]);
          }

          targets.Add(new IPAddress(broadcast));
        }
      }
      catch (Exception e)
      {
        RL.BackgroundTasks.FailedWithMessage(
          $"Could not derive broadcast target for interface '{networkInterface.Name}': {e.Message}",
          "Agent Discovery");
      }
    }

    return targets;
  }

  /// <summary>
  /// Network prefixes (first three octets) to sweep, derived from the IPv4 DNS servers
  /// configured on this machine's network interfaces.
  /// </summary>
  private static HashSet<string> GetLocalNetworkPrefixes()
  {
    var prefixes = new HashSet<string>();

    foreach (var networkInterface in NetworkInterface.GetAllNetworkInterfaces())
    {
      try
      {
        foreach (var dnsAddress in networkInterface.GetIPProperties().DnsAddresses)
        {
          if (dnsAddress.AddressFamily != AddressFamily.InterNetwork)
          {
            continue;
          }

          var octets = dnsAddress.ToString().Split('.');
          if (octets.Length != 4)
          {
            continue;
          }

          prefixes.Add($"{octets[0]}.{octets[1]}.{octets[2]}.");
        }
      }
      catch (Exception e)
      {
        RL.BackgroundTasks.FailedWithMessage(
          $"Could not read DNS addresses for interface '{networkInterface.Name}': {e.Message}",
          "Agent Discovery");
      }
    }

    return prefixes;
  }
  #endregion

  #region Private methods

  private void StartValidateIPEndpointAsync(IPEndPoint ipe)
    => Task.Run(async () => await ValidateIPEndpointAsync(ipe));

  private async Task ValidateIPEndpointAsync(IPEndPoint ipe)
  {
    try
    {
      // Reply handlers run concurrently, so the set is locked; a host that answers on several
      // probes is checked only once.
      lock (alreadyHandled)
      {
        if (ipe != null && !alreadyHandled.Contains(ipe))
        {
          // The endpoint stays marked even if it fails validation, so it is never retried in the
          // same run.
          alreadyHandled.Add(ipe);
        }
        else
        {
          return;
        }
      }

      var remoteInfo = await createRemoteInfo(ipe);
      if (!remoteInfo.HasValue)
      {
        return;
      }

      remoteInfo = await ValidateAgentEndpointAsync(remoteInfo.Value.Location);
      // Results that arrive after the window has closed are dropped.
      if (remoteInfo.HasValue && discoveryRunning)
      {
        onDiscovered.Raise(remoteInfo.Value);
      }
    }
    catch (Exception e)
    {
      RL.BackgroundTasks.Failed(e, "Validate discovered endpoint");
    }
  }

  /// <summary>
  /// If both HTTP and HTTPS fail, None is returned and the error is only logged.
  /// </summary>
  private async Task<Opt<NetworkEndpointInfo>> ValidateAgentEndpointAsync(Uri iru)
  {
    // Try https first, then http
    try
    {
      var uriBuilder = new UriBuilder(iru);
      uriBuilder.Scheme = "https";

      var result = await new ValidateAgentWebApi(userId, uriBuilder.Uri).ValidateAsync();
      if (!result.HasValue)
      {
        // The same builder is reused so the URI returned matches the scheme that passed.
        uriBuilder.Scheme = "http";
        result = await new ValidateAgentWebApi(userId, uriBuilder.Uri).ValidateAsync();
      }

      return result.HasValue
        ? Opt.From(uriBuilder.Uri.ToNetworkEndpointInfo(result))
        : Opt<NetworkEndpointInfo>.None;
    }
    catch (Exception e)
    {
      RL.BackgroundTasks.FailedWithMessage($"Endpoint '{iru}' did not validate as an agent: {e.Message}",
                                           "Agent Discovery");
    }

    return Opt<NetworkEndpointInfo>.None;
  }
  #endregion

  #region Fields

  private readonly IUserId userId;
  private readonly SyncAction<NetworkEndpointInfo> onDiscovered;
  private readonly Func<IPEndPoint, Task<Opt<NetworkEndpointInfo>>> createRemoteInfo;
  private readonly Port discoveryPort;
  private readonly HashSet<IPEndPoint> alreadyHandled = [];
  private bool discoveryRunning;
  // Short receive poll while probes are still being sent, so the listen phase starts
  // promptly once sending has completed.
  private const int SendPhaseReceivePollMs = 500;
  #endregion
}
