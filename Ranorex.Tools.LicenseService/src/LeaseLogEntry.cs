/*
 * Holds one row of the lease log as public fields. The full constructor sets every field in one
 * call, and the empty constructor leaves all fields at their defaults.
 */
using System;

namespace Ranorex.Tools.LicenseService
{
    /// <summary> Data class for each lease log entry. </summary>
    internal class LeaseLogEntry
    {
        public int Id;
        public string Action;
        public DateTime TimeStamp;
        public string License;
        public string UserName;
        public string ComputerName;
        public string IpAddress;
        /// <summary>
        /// The upgrader adds this column to older tables with a default of -1, which is the same
        /// value as Client.NO_SESSION_ID.
        /// </summary>
        public int SessionId;
        public int LeasedCount;
        public int MaxLeases;
        public string LicenseType;

        public LeaseLogEntry() {}

        public LeaseLogEntry(int? id, string action, DateTime timeStamp, string lic, string userName, string computerName, string ipAddress, int sessionId, int leasedCount, int maxLeases, string licenseType)
        {
            // A missing id is stored as -1.
            Id = id ?? -1;
            Action = action;
            TimeStamp = timeStamp;
            License = lic;
            UserName = userName;
            ComputerName = computerName;
            IpAddress = ipAddress;
            SessionId = sessionId;
            LeasedCount = leasedCount;
            MaxLeases = maxLeases;
            LicenseType = licenseType;
        }
    }
}
