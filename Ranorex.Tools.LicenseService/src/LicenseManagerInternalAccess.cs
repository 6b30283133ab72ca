/*
 * Shares two lookup tables that leases update as they start and end: connection id to lease, and
 * client to lease.
 */
using System.Collections.Generic;

#pragma warning disable 1591

namespace Ranorex.Tools.LicenseService
{
    internal class LicenseManagerInternalAccess
    {
        /// <summary>
        /// Only non-legacy connections get entries here.
        /// </summary>
        public readonly Dictionary<string, LicenseLease> ConnectionsToLeases;
        public readonly Dictionary<Client, LicenseLease> ClientsToLeases;

        public LicenseManagerInternalAccess(Dictionary<string, LicenseLease> connectionsToLeases, Dictionary<Client, LicenseLease> clientsToLeases)
        {
            ConnectionsToLeases = connectionsToLeases;
            ClientsToLeases = clientsToLeases;
        }

    }
}
