/*
 * Bundles one license's details, mostly as strings, around a serial number fixed by the
 * constructor; every other field stays publicly writable after construction.
 */
using System;

#pragma warning disable 1591

namespace Ranorex.Tools.LicenseService
{
    [Serializable()]
    public class FormattedLicenseInfo
    {
    #region Public Constructor
        public FormattedLicenseInfo(int serial)
        {
            SerialNo = serial;
        }
    #endregion

        public readonly int SerialNo;
        public string ProductName;
        public int Epoch;
        public string Status;
        public string LicensedTo;
        public string Clients;
        public string Key;
        /// <summary>
        /// Nullable, so an instance can carry no expiration date.
        /// </summary>
        public DateTime? ExpirationDate;
    }
}
