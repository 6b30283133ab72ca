using System;

namespace Ranorex.Core.License
{
    /// <summary>
    /// Represents the product requirements for a license request
    /// </summary>
    internal class ProductRequirements : IEquatable<ProductRequirements>
    {
        private char licenseType;

        public ProductRequirements(char licenseType, int epoch)
        {
            LicenseType = licenseType;
            Epoch = epoch;
        }

        /// <summary>
        /// The type of the target license (we only support license keeping samples that have
        /// the exact same license type as the current license being used).
        /// </summary>
        public char LicenseType
        {
            get { return licenseType; }
            private set { licenseType = Char.ToLowerInvariant(value); }
        }

        /// <summary>
        /// The epoch of the target license (we only support license keeping samples that carry
        /// the exact same epoch as the current license being used). Epoch can differ only when
        /// LicenseType is 'r'(untime).
        /// </summary>
        public int Epoch { get; private set; }

        public bool Equals(ProductRequirements other)
        {
            if (other == null)
                return false;

            return LicenseType == other.LicenseType && Epoch == other.Epoch;
        }
    }
}
