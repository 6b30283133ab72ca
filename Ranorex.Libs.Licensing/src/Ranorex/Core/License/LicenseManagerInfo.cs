using System;

namespace Ranorex.Core.License
{
    /// <summary>
    /// A license manager's info
    /// </summary>
    internal class LicenseManagerInfo : IEquatable<LicenseManagerInfo>
    {
        private char licenseType;
        private ProductFeaturesFlags features;

        /// <summary>
        /// Constructs a default license manager info
        /// </summary>
        public LicenseManagerInfo()
            : this(string.Empty, 7266, 'a',
                   ProductFeaturesFlags.Default)
        {
        }

        /// <summary>
        /// Constructs a <see cref="LicenseManagerInfo"/> instance.
        /// </summary>
        /// <param name="hostName">       The host name of the license manager</param>
        /// <param name="port">           Port of the License Manager to connect to.</param>
        /// <param name="licenseType">    The type of license to request</param>
        /// <param name="features">       How to interpret FeatureList</param>
        private LicenseManagerInfo(string hostName, int port, char licenseType, ProductFeaturesFlags features)
        {
            HostName = hostName;
            Port = port;
            LicenseType = licenseType;
            Features = features;
        }

        /// <summary>
        /// Host name of the license manager.
        /// </summary>
        public string HostName { get; set; }

        /// <summary>
        /// Port of the License Manager to connect to.
        /// </summary>
        public int Port { get; set; }

        /// <summary>
        /// Automatically selects the appropriate license type based on
        /// the requested license requirements.
        /// </summary>
        public bool AutoLicenseType { get; private set; }

        /// <summary>
        /// The type of license to request.
        /// Defaults to 'a'uto.
        /// </summary>
        public char LicenseType
        {
            get { return licenseType; }

            set
            {
                licenseType = Char.ToLowerInvariant(value);
                AutoLicenseType = licenseType == 'a';
            }
        }

        /// <summary>
        /// How to interpret FeatureList 
        /// </summary>
        public ProductFeaturesFlags Features
        {
            get { return features; }
            set { features = value & ProductFeaturesFlags.LabView; } //clear unsupported flags
        }

        public bool Equals(LicenseManagerInfo other)
        {
            if (other == null)
                return false;

            return HostName == other.HostName && Port == other.Port && LicenseType == other.LicenseType && Features == other.Features;
        }
    }
}
