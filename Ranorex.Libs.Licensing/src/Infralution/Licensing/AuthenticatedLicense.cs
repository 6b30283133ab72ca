using System.Collections.Generic;
using System.ComponentModel;

namespace Infralution.Licensing
{
    /// <summary>
    /// A license whose key was authenticated for one computer. The authentication data is the
    /// signature of the product over the license contents; it is checked by
    /// <see cref="AuthenticatedLicenseProvider.ValidateLicense"/>.
    /// </summary>
    internal class AuthenticatedLicense : License, ILicense
    {
        private readonly string licenseKey;

        public AuthenticatedLicense(string productName, string licenseKey, string computerID, string authenticationData)
        {
            ProductName = productName;
            this.licenseKey = licenseKey;
            ComputerID = computerID;
            AuthenticationData = authenticationData;
        }

        public string ProductName { get; }

        /// <summary>
        /// The authentication key the license was created from
        /// </summary>
        public override string LicenseKey
        {
            get { return licenseKey; }
        }

        public string ComputerID { get; }

        /// <summary>
        /// Base64 signature of the license contents (null while not authenticated)
        /// </summary>
        public string AuthenticationData { get; }

        public int SerialNo { get; internal set; }

        public string ProductInfo { get; internal set; }

        public string LicensedTo { get; internal set; }

        /// <summary>
        /// Additional data of the license, e.g. the date until which it is valid
        /// </summary>
        public string ExtraInfo { get; internal set; }

        /// <summary>
        /// Serial numbers of the licenses this one replaces
        /// </summary>
        public string OldLicenses { get; internal set; }

        public AuthenticatedLicenseStatus Status { get; internal set; }

        public LicenseMetaData LicenseMetaData { get; } = new LicenseMetaData();

        public override void Dispose()
        {
        }

        /// <summary>
        /// Parses the comma or semicolon separated serial numbers of <see cref="OldLicenses"/>
        /// </summary>
        public static IList<int> ParseOldLicenseSerials(string oldLicenses)
        {
            var result = new List<int>();
            if (string.IsNullOrEmpty(oldLicenses))
                return result;
            foreach (var part in oldLicenses.Split(new[] { ',', ';', ' ' }, System.StringSplitOptions.RemoveEmptyEntries))
            {
                if (int.TryParse(part, out var serial))
                    result.Add(serial);
            }
            return result;
        }
    }
}
