/*
 * Identifies a network host by an IP address and a host name: one half is given, and the other is
 * looked up on a background task after construction. Factory methods decide from their input which
 * half is given. All lookups go through a static resolver that caches results in both directions
 * before falling back to system DNS. ToFullString writes the "address;hostname" form that
 * CreateFromAny splits again.
 */
using System;
using System.Net;
using System.Net.Sockets;
using NLog;
using Ranorex.Core.Utils.Threading;
using Ranorex.Libs.Collections;
using Ranorex.Plugin.Mobile.Utils;

namespace Ranorex.Plugin.Mobile.Utils
{
    internal sealed class NetworkId
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private static readonly char Seperator = ';';

        /// <summary>
        /// The cache wraps the plain DNS resolver; the internal settable property lets code in the
        /// assembly put another resolver in its place.
        /// </summary>
        static NetworkId()
        {
            DnsResolver = new DnsResolverCache(new DnsResolverImpl());
        }

        /// <summary>
        /// With resolveLazy set and a non-empty hostname, the address is resolved from the name in
        /// the background, and the given address is the fallback. In every other case the host name
        /// is resolved from the address, with the given name as fallback. Resolved starts as the
        /// opposite of resolveLazy, so a non-lazy instance is marked resolved at once even though
        /// its reverse lookup can still replace HostName later.
        /// </summary>
        private NetworkId(
            IPAddress address,
            string hostname,
            bool resolveLazy)
        {
            HostName = hostname;
            Address = address;
            Resolved = !resolveLazy;

            if (resolveLazy && !string.IsNullOrEmpty(hostname))
            {
                ResolveAddressAsync(HostName, Address);
            }
            else
            {
                ResolveHostnameAsync(Address, HostName);
            }
        }

        public IPAddress Address { get; private set; }

        public string HostName { get; private set; }

        public bool Resolved { get; private set; }

        internal static IDnsResolver DnsResolver { get; set; }

        public override string ToString()
        {
            if (!string.IsNullOrEmpty(this.HostName))
            {
                return this.HostName;
            }
            return this.Address.ToString();
        }

        public string ToFullString()
        {
            var result = this.Address.ToString();
            if (!string.IsNullOrEmpty(this.HostName))
            {
                result += Seperator + this.HostName;
            }
            return result;
        }

        /// <summary>
        /// IPAddress.Parse throws FormatException for text that is not an IP address.
        /// </summary>
        internal static NetworkId CreateFromAddress(string address)
        {
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }

            return CreateFromAddress(IPAddress.Parse(address));
        }

        internal static NetworkId CreateFromAddress(IPAddress address)
        {
            return new NetworkId(address, string.Empty, true);
        }

        /// <summary>
        /// Resolves the name synchronously; any failure is logged and turned into a plain Exception
        /// that carries only the message, not the original exception.
        /// </summary>
        internal static NetworkId CreateFromHostname(string hostname)
        {
            try
            {
                return new NetworkId(DnsResolver.HostnameToAddress(hostname), hostname, false);
            }
            catch
            {
                string message = string.Format("Failed to resolve hostname {0}", hostname);
                logger.Warn(message);
                throw new Exception(message);
            }
        }

        /// <summary>
        /// Any exception, including one caused by a null host, yields false with a null networkId.
        /// </summary>
        internal static bool TryCreateFromAny(string host, out NetworkId networkId)
        {
            try
            {
                networkId = NetworkId.CreateFromAny(host);
                return true;
            }
            catch
            {
                networkId = null;
                return false;
            }
        }

        internal static NetworkId CreateFromAny(string host)
        {
            string hostStr = host;
            string hostName = string.Empty;

            if (host.Contains(Seperator.ToString()))
            {
                string[] splitted = host.Split(Seperator);
                hostStr = splitted[0];
                hostName = splitted[1];
            }

            IPAddress ipAddress = null;
            // A failed parse leaves ipAddress null, which then serves as the fallback address for
            // a lazy instance.
            IPAddress.TryParse(hostStr, out ipAddress);

            if (!string.IsNullOrEmpty(hostName))
            {
                return new NetworkId(ipAddress, hostName, true);
            }
            else
            {
                if (ipAddress == null)
                {
                    return NetworkId.CreateFromHostname(host);
                }
                else
                {
                    return NetworkId.CreateFromAddress(ipAddress);
                }
            }
        }

        /// <summary>
        /// Uses IPAddress.None as the address; the instance counts as resolved at once, and its
        /// background reverse lookup keeps the given host as fallback.
        /// </summary>
        internal static NetworkId CreateNone(string host)
        {
            return new NetworkId(IPAddress.None, host, false);
        }

        internal NetworkId Copy()
        {
            // A new IPAddress built from the bytes gives the copy its own address instance.
            return new NetworkId(new IPAddress(this.Address.GetAddressBytes()), this.HostName, false);
        }

        /// <summary>
        /// Only SocketException falls back to the default; Resolved becomes true in finally
        /// whatever the outcome.
        /// </summary>
        private void ResolveAddressAsync(string hostname, IPAddress defaultAddress)
        {
            AsyncTask.Create()
                .Do(() =>
                    {
                        try
                        {
                            this.Address = DnsResolver.HostnameToAddress(hostname);
                        }
                        catch (SocketException)
                        {
                            this.Address = defaultAddress;
                        }
                        finally
                        {
                            this.Resolved = true;
                        }
                    }).Start();
        }

        private void ResolveHostnameAsync(IPAddress address, string defaultHostname)
        {
            AsyncTask.Create()
                .Do(() =>
                    {
                        try
                        {
                            this.HostName = DnsResolver.AddressToHostname(address);
                        }
                        catch (SocketException)
                        {
                            this.HostName = defaultHostname;
                        }
                        finally
                        {
                            this.Resolved = true;
                        }
                    }).Start();
        }
    }

    /// <summary>
    /// Maps loopback and the exact, case-sensitive name "localhost" to each other without DNS;
    /// other names resolve to the first entry of the host's address list.
    /// </summary>
    internal sealed class DnsResolverImpl : IDnsResolver
    {
        private static readonly string localhost = "localhost";

        public string AddressToHostname(IPAddress address)
        {
            if (object.Equals(address, IPAddress.Loopback))
            {
                return localhost;
            }
            return Dns.GetHostEntry(address).HostName;
        }

        public IPAddress HostnameToAddress(string hostname)
        {
            if (hostname.Equals(localhost))
            {
                return IPAddress.Loopback;
            }

            return Dns.GetHostEntry(hostname).AddressList[0];
        }
    }

    /// <summary>
    /// On a miss in either direction, the inner resolver is asked and the pair is stored with
    /// TryAdd in one map that is read by hostname or by address.
    /// </summary>
    internal sealed class DnsResolverCache : IDnsResolver
    {
        private IDnsResolver inner;
        private IBidirectionalMapping<string, IPAddress> map = new SynchronizedBidirectionalMapping<string, IPAddress>();

        internal DnsResolverCache(IDnsResolver inner)
        {
            if (inner == null)
            {
                throw new ArgumentNullException("inner");
            }

            this.inner = inner;
        }

        public string AddressToHostname(IPAddress address)
        {
            if (address == null)
            {
                throw new ArgumentNullException("address");
            }
            string result;
            if (!this.map.TryGetBySecond(address, out result))
            {
                result = this.inner.AddressToHostname(address);
                this.map.TryAdd(result, address);
            }
            return result;
        }

        public IPAddress HostnameToAddress(string host)
        {
            if (host == null)
            {
                throw new ArgumentNullException("hostname");
            }
            IPAddress result;
            if (!this.map.TryGetByFirst(host, out result))
            {
                result = this.inner.HostnameToAddress(host);
                this.map.TryAdd(host, result);
            }
            return result;
        }
    }
}
