/*
 * Decides whether host names refer to this machine or to each other by comparing DNS-resolved
 * addresses, and hands out free local TCP or UDP ports. A port counts as taken when a socket
 * listens on it or when this class gave it out within the last minute, so two quick callers get
 * different ports even before either binds. Handed-out ports are kept per protocol in static
 * lists, trimmed on each request under one lock, and a per-device cache pins one port to each
 * display name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using NLog;
using Ranorex.Core.Utils.Threading;
using Ranorex.Plugin.Mobile.Discovery;
using Ranorex.Core.Repository;
using Ranorex.Core;

namespace Ranorex.Plugin.Mobile.Utils
{
    using DateTime = System.DateTime;
    using Threading = System.Threading;
    using static Core.BaseServices;

    internal static class NetUtils
    {
        /// <summary>
        /// Port range bounds; the search loop stops below MAX_PORT, so 65535 itself is never handed
        /// out.
        /// </summary>
        public const int MIN_PORT = 0;
        public const int MAX_PORT = 65535;

        public const int NET_BUFF_SIZE = 65535;

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// How long a handed-out port stays reserved.
        /// </summary>
        private static readonly TimeSpan RecentlyTimespan = TimeSpan.FromMinutes(1);
        private static readonly object padlock = new object();
        private static readonly List<PortTimestampTuple> recentlyGivenTcpPorts = new List<PortTimestampTuple>();
        private static readonly List<PortTimestampTuple> recentlyGivenUdpPorts = new List<PortTimestampTuple>();

        /// <summary>
        /// Port per endpoint display name, filled on first request and never cleared in this class.
        /// </summary>
        private static readonly Dictionary<string, int> assignedPorts = new Dictionary<string, int>();

        private static DateTime Now => Time.UtcNow;

        /// <summary>
        /// True when any address of host is a loopback address or equals an address of this
        /// machine's own host name; DNS failures are logged as warnings and yield false.
        /// </summary>
        public static bool IsLocalHost(string host)
        {
            try
            {
                IPAddress[] hostIPs = Dns.GetHostAddresses(host);
                IPAddress[] localIPs = Dns.GetHostAddresses(Dns.GetHostName());

                foreach (IPAddress hostAddress in hostIPs)
                {
                    if (IPAddress.IsLoopback(hostAddress))
                    {
                        return true;
                    }

                    foreach (IPAddress localIP in localIPs)
                    {
                        if (hostAddress.Equals(localIP))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception exc)
            {
                logger.Warn(() => exc.ToString());
            }
            return false;
        }

        public static bool IsEquivalentHost(string hostA, string hostB)
        {
            if (hostA == null || hostB == null)
            {
                return false;
            }

            bool result = false;
            IPAddress[] ipB = Dns.GetHostAddresses(hostB);
            IPAddress[] ipA = Dns.GetHostAddresses(hostA);

            var ipBList = new List<IPAddress>(ipB);
            var ipAList = new List<IPAddress>(ipA);

            if (hostA.Trim().Equals("localhost", StringComparison.InvariantCultureIgnoreCase)
                || hostA.Trim().Equals("127.0.0.1"))
            {
                ipAList.AddRange(Dns.GetHostAddresses(""));
            }

            if (hostB.Trim().Equals("localhost", StringComparison.InvariantCultureIgnoreCase)
                || hostB.Trim().Equals("127.0.0.1"))
            {
                ipBList.AddRange(Dns.GetHostAddresses(""));
            }

            // Every pair is compared without an early exit; one match is enough.
            foreach (IPAddress address in ipAList)
            {
                foreach (IPAddress iPAddress in ipBList)
                {
                    if (address.Equals(iPAddress))
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        public static int FindNextFreeTcpPort(int start)
        {
            return GetNextFreePort(start, true);
        }

        public static int GetNextFreeUdpPort(int start)
        {
            return GetNextFreePort(start, false);
        }

        /// <param name="info"> DeviceInformation to find the next valid free port for</param>
        public static int GetPortUniqueForDevice(EndpointInformation info, int start, bool tcpPort)
        {
            // The first call for a display name picks and stores a port, and later calls return
            // that port whatever start or protocol they pass. For example, a first TCP call with
            // start 5000 that gets 5000 makes a later UDP call with start 6000 also return 5000.
            if (!assignedPorts.ContainsKey(info.DisplayName))
            {
                int newPort = NetUtils.GetNextFreePort(start, tcpPort);
                assignedPorts.Add(info.DisplayName, newPort);
            }

            return assignedPorts[info.DisplayName];
        }

        /// <summary>
        ///     Gets next free port on the localhost during the timespan when this function has been called for the last time.
        ///     This method is used to prevent race conditions where two functions get the same port in a very short timespan, before the actual use of the port (e.g. socked binding) has taken place.
        ///     Example: ADP is restarted -> ADB uses default port to connect -> a previously opened connection still has old port in use -> error
        /// </summary>
        private static int GetNextFreePort(int start, bool tcpPort)
        {
            // Everything runs under padlock so concurrent callers see each other's reservations.
            // Example: with start 5037, a listener on 5037 and 5038 handed out 30 seconds ago, the
            // result is 5039, stored with the current time; if no port up to 65534 is free, the
            // result is -1.
            lock (padlock)
            {
                IPGlobalProperties pc = IPGlobalProperties.GetIPGlobalProperties();
                // Only listening endpoints are collected; ports held by other connections are not
                // included.
                IPEndPoint[] connections = tcpPort ? pc.GetActiveTcpListeners() : pc.GetActiveUdpListeners();
                List<int> connectionPorts = new List<int>();
                foreach (IPEndPoint connection in connections)
                {
                    connectionPorts.Add(connection.Port);
                }

                // Expired reservations are dropped from both lists before the current protocol's
                // list is merged in.
                CleanupRecentlyLists(RecentlyTimespan);
                var recentlyGivenPorts = GetRecentlyGivenPortList(tcpPort);
                connectionPorts.AddRange(GetPortsOnly(recentlyGivenPorts));
                for (int port = start; port < MAX_PORT; port++)
                {
                    if (!connectionPorts.Contains(port))
                    {
                        recentlyGivenPorts.Add(new PortTimestampTuple { Port = port, TimeStamp = Now });
                        return port;
                    }
                }
                return -1;
            }
        }

        private static IList<PortTimestampTuple> GetRecentlyGivenPortList(bool tcp)
        {
            return tcp ? recentlyGivenTcpPorts : recentlyGivenUdpPorts;
        }

        private static IList<int> GetPortsOnly(IList<PortTimestampTuple> source)
        {
            var ports = new List<int>();
            foreach (var tuple in source)
            {
                ports.Add(tuple.Port);
            }

            return ports;
        }

        private static void CleanupRecentlyLists(TimeSpan recentlyTimespan)
        {
            CleanupRecentlyList(recentlyGivenTcpPorts, recentlyTimespan);
            CleanupRecentlyList(recentlyGivenUdpPorts, recentlyTimespan);
        }

        private static void CleanupRecentlyList(IList<PortTimestampTuple> portList, TimeSpan recentlyTimespan)
        {
            // Walks backwards so RemoveAt does not shift entries not yet visited.
            for (int i = portList.Count - 1; i >= 0; i--)
            {
                var item = portList[i];
                if ((Now - item.TimeStamp) > recentlyTimespan)
                {
                    portList.RemoveAt(i);
                }
            }
        }

        private class PortTimestampTuple
        {
            public int Port { get; set; }

            public DateTime TimeStamp { get; set; }
        }
    }
}
