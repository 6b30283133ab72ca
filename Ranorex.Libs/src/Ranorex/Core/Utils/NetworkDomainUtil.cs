/*
 * Decides whether the current user or machine belongs to a named network domain. It first checks
 * the domain prefix of the current Windows account, then the reverse-DNS names of the local
 * addresses. Every check runs through Try, so lookup errors count as a non-match instead of
 * escaping.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Security.Principal;

namespace Ranorex.Core.Utils
{
    internal static class NetworkDomainUtil
    {
        static List<IPAddress> AllNetworkAddresses
        {
            get
            {
                return Dns.GetHostEntry(Dns.GetHostName()).AddressList.ToList();
            }
        }

        public static bool IsInDomain(string shortDomainName)
        {
            return Try(() => IsDomainUser(shortDomainName)) ||
                   Try(() => IsDomainPc(shortDomainName)) ||
                   false;
        }

        static bool IsDomainUser(string shortDomainName)
        {
            var name = WindowsIdentity.GetCurrent().Name.Split('\\').First();
            return name.ToLowerInvariant().Equals(shortDomainName);
        }

        static bool IsDomainPc(string shortDomainName)
        {
            // One address whose host name ends with the domain suffix is enough; a failed lookup
            // rules out only that address.
            return AllNetworkAddresses.Any(a =>
                Try(() => IsAddressInDomain(a, shortDomainName))
                   );
        }

        static bool IsAddressInDomain(IPAddress a, string shortDomainName)
        {
            var domainNamePart = DomainEnding(shortDomainName);
            var address = Dns.GetHostEntry(a).HostName;
            return address.ToLowerInvariant()
                          .EndsWith(domainNamePart);
        }

        static string DomainEnding(string shortDomainPrefix)
        {
            // the ".com.local" domain endings are unique to the internal
            // network. whenever the network layout changes, it must be reflected
            // here.
            return "." + shortDomainPrefix + ".com.local";
        }

        static bool Try(Func<bool> a)
        {
            try
            {
                return a();
            }
            catch
            {
                return false;
            }
        }

    }
}
