/*
 * Parses and formats host-and-port strings, and normalizes IP addresses to IPv6. GetHostAndPort
 * trims its input and picks a path by the first character. Text starting with '[' goes to
 * bracketed IPv6 parsing, and other text goes to single-colon host parsing. Both paths pass
 * whatever follows the host to GetPort. FormattedHostWithPort goes the other way and adds brackets
 * only when the host parses as an IPv6 address. MapIfNeeded returns IPv6 addresses as they are and
 * turns IPv4 addresses into their IPv4-mapped IPv6 form.
 */
namespace Infralution.Licensing;

using System;
using System.Net;
using System.Net.Sockets;

internal static class AddressMapping
{
    internal class HostAndPort
    {
        public HostAndPort(string host) :
            this(host, null)
        { }

        public HostAndPort(string host, int? port)
        {
            Host = host;
            Port = port;
        }

        public string Host { get; set; }
        public int? Port { get; set; }
    }

    public static IPAddress MapIfNeeded(IPAddress address)
    {
        if (address == null)
        {
            throw new ArgumentNullException(nameof(address));
        }

        address = address.AddressFamily == AddressFamily.InterNetworkV6
                    ? address
                    : MapToIPv6(address);
        return address;
    }

    public static string FormattedHostWithPort(string host, int? port)
    {
        host = host.Trim();
        // Strips one pair of surrounding brackets so "[::1]" and "::1" format the same. The length
        // check keeps an empty host from being indexed.
        if ((host.Length >= 2) && host[0] == '[' && host[host.Length - 1] == ']')
        {
            host = host.Remove(host.Length - 1, 1).Remove(0, 1);
        }

        // Only IPv6 literals get brackets, because their colons would otherwise run into the port
        // separator. For example, ("::1", 8080) gives "[::1]:8080" and ("localhost", 8080) gives
        // "localhost:8080".
        if (IPAddress.TryParse(host, out var hostIP) && hostIP.AddressFamily == AddressFamily.InterNetworkV6)
        {
            return port is null
                ? $"[{host}]"
                : $"[{host}]:{port.Value}";
        }
        return port is null
            ? $"{host}"
            : $"{host}:{port}";
    }

    // Maps an IPv4 address into its equivalent v6-mapped address
    // <see cref="http://tools.ietf.org/html/rfc4291#section-2.5.5.2" />
    private static IPAddress MapToIPv6(IPAddress ipv4)
    {
        // Bytes 0 to 9 stay zero, bytes 10 and 11 are 0xFF, and the four IPv4 bytes fill bytes 12
        // to 15.
        var addressBytes = ipv4.GetAddressBytes();
        var mappedAddress = new byte[16];

        mappedAddress[10] = 0xFF;
        mappedAddress[11] = 0xFF;

        mappedAddress[12] = addressBytes[0];
        mappedAddress[13] = addressBytes[1];
        mappedAddress[14] = addressBytes[2];
        mappedAddress[15] = addressBytes[3];

        return new IPAddress(mappedAddress);
    }

    public static HostAndPort GetHostAndPort(string combined)
    {
        if (combined is null)
            throw new ArgumentNullException(nameof(combined));
        combined = combined.Trim();
        // Whitespace-only input gives an empty host with no port instead of an error.
        if (combined.Length == 0)
            return new HostAndPort(string.Empty);

        // Unbracketed IPv6 text takes the second path, which rejects it because it has more than
        // one colon.
        if (combined[0] == '[')
            return GetHostAndPortV6(combined);
        return GetHostAndPortV4OrHostname(combined);
    }

    private static HostAndPort GetHostAndPortV4OrHostname(string combined)
    {
        var hp = new HostAndPort(combined);
        var idx = combined.LastIndexOf(':');
        if (idx > -1)
        {
            // Comparing the first and last colon positions detects a second colon.
            if (idx != combined.IndexOf(':'))
            {
                throw new ArgumentException("Host name must not contain more than a single colon. IPv6 addresses need to be in the format '[ADDRESS]:PORT'.");
            }
            // The port substring keeps its colon because GetPort requires it. "host:443" gives
            // host "host" and port 443, and "host:" makes GetPort throw.
            hp.Host = combined.Substring(0, idx);
            hp.Port = GetPort(combined.Substring(idx));
        }
        return hp;
    }

    private static HostAndPort GetHostAndPortV6(string combined)
    {
        // The first and last positions of each bracket must match, which means exactly one '[' and
        // one ']'. Index 0 already holds '[', so a ']' found at a position above 0 lies after it.
        var firstClosing = combined.LastIndexOf(']');
        var firstClosing2 = combined.IndexOf(']');
        var firstOpening = combined.IndexOf('[');
        var firstOpening2 = combined.LastIndexOf('[');
        // there's a closing ']' and only one '['...']' pair
        if (firstClosing > 0
            && firstClosing == firstClosing2
            && firstOpening == firstOpening2)
        {
            // "[::1]:8080" gives host "::1" and port 8080. "[::1]" leaves an empty remainder, so
            // the port is null.
            var host = combined.Substring(1, firstClosing - 1);
            var port = GetPort(combined.Substring(firstClosing + 1));
            var hp = new HostAndPort(host, port);
            return hp;
        }
        throw new ArgumentException("IPv6 address is not in the format '[ADDRESS]:PORT'.");
    }

    private static int? GetPort(string portString)
    {
        var notAPortMessage = "'" + portString + "' is not a valid TCP port.";
        // An empty remainder means no port was given.
        if (portString.Length <= 0)
        {
            return null;
        }
        // Any remainder not starting with ':' is rejected, for example "x" after "[::1]".
        if (portString[0] != ':')
        {
            throw new ArgumentException(notAPortMessage);
        }
        portString = portString.Remove(0, 1);
        // Anything after the colon that is not an integer throws with the same message.
        if (int.TryParse(portString, out var port))
        {
            return port;
        }
        throw new ArgumentException(notAPortMessage);
    }
}
