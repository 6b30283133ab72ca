/*
 * Converts between IP addresses and host names in both directions.
 */
using System.Net;

namespace Ranorex.Plugin.Mobile.Utils
{
    internal interface IDnsResolver
    {
        string AddressToHostname(IPAddress address);
        IPAddress HostnameToAddress(string hostname);
    }
}
