/*
 * Decides whether the machine belongs to a short domain name. It first checks whether the current
 * Windows user's domain part matches the name. Failing that, it reverse-resolves every local IP
 * address and looks for a host name ending in the domain suffix. Every probe is wrapped so that
 * exceptions count as false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Security.Principal;

namespace Ranorex.Core.Utils
{
    static class NetworkDomainUtil
    {
        private static List<IPAddress> AllNetworkAddresses
        {
            get { return Dns.GetHostEntry (Dns.GetHostName()).AddressList.ToList(); }
        }

        public static bool IsInDomain(string shortDomainName)
        {
            // The user check runs first, and the slower DNS probe runs only if it fails.
            return Try (() => IsDomainUser (shortDomainName)) || Try (() => IsDomainPc (shortDomainName));
        }

        private static bool IsDomainUser(string shortDomainName)
        {
            return WindowsIdentity.GetCurrent().Name.Split ('\\').First().ToLowerInvariant().Equals (shortDomainName);
        }

        private static bool IsDomainPc(string shortDomainName)
        {
            // A failing lookup for one address counts as false for that address only, so the
            // remaining addresses are still tried.
            return AllNetworkAddresses.Any (a => Try (() => IsAddressInDomain (a, shortDomainName)));
        }

        private static bool IsAddressInDomain(IPAddress a, string shortDomainName)
        {
            return Dns.GetHostEntry (a).HostName.ToLowerInvariant().EndsWith (DomainEnding(shortDomainName));
        }

        private static string DomainEnding(string shortDomainPrefix)
        {
            // For example, "corp" gives ".corp.com.local", matched against the lowercased host
            // name.
            return string.Format (".{0}.com.local", shortDomainPrefix);
        }

        private static bool Try(Func<bool> a)
        {
            try
            {
                return a.Invoke();
            }
            catch
            {
                return false;
            }
        }
    }
}
