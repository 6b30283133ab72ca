using System;
using System.Collections.Generic;
using System.IO;
using Infralution.Licensing;
using Ranorex.Core.License;

namespace Ranorex.Tools.LicenseService
{
    /// <summary>
    /// Represents a parsed floating product license that is used in the lease management.
    /// </summary>
    [Serializable]
    public sealed class LicenseInfo : ILicenseInfo
    {
        /// <summary>
        /// The manager access, license object, text and file name are not serialized, so a
        /// deserialized copy carries only the public values and cannot take part in leasing.
        /// </summary>
        [NonSerialized]
        private readonly LicenseManagerInternalAccess lma;
        [NonSerialized]
        private readonly AuthenticatedLicense license;
        [NonSerialized]
        private readonly string licenseText;
        [NonSerialized]
        private string fileName;
        
        /// <summary>
        /// LicenseInfo constructor.
        /// </summary>
        /// <param name="lma">License manager maps for internal use.</param>
        /// <param name="fileName">The full path of the license file read from. May be null.</param>
        /// <param name="licenseText">The license text. May not be null.</param>
        internal LicenseInfo(LicenseManagerInternalAccess lma, string fileName, string licenseText)
        {
            // The license is parsed and checked before any field is set, so rejected text throws
            // ArgumentException and no partly built instance is kept.
            var provider = Ranorex.Core.License.LicenseHelper.GetLicenseProvider();
            var license = provider.ReadLicenseFromString(licenseText);
            var status = provider.ValidateLicense(license);
            int epoch;
            ProductFeaturesFlags flags;
            var productShort = Ranorex.Core.License.LicenseHelper.ParseProductInfo(license.ProductInfo, out epoch, out flags);
            // Only licenses the provider reports as Valid are accepted, and the exception message
            // comes from the provider so callers see its reason.
            if (status != AuthenticatedLicenseStatus.Valid)
            {
                throw new ArgumentException(provider.GetInvalidStatusMessage(license));
            }

            // Non-floating products are rejected here, so every LicenseInfo held by the manager is
            // a floating license.
            if (!Ranorex.Core.License.LicenseHelper.IsFloatingLicense(productShort))
            {
                throw new ArgumentException($"File '{fileName}' is not a floating license.");
            }

            this.lma = lma;
            this.fileName = fileName;
            this.license = license;
            this.licenseText = licenseText;
            // Only the masked form of the key is exposed as a property; the full license stays in
            // a non-serialized field.
            MaskedAuthenticationKey = Ranorex.Core.License.LicenseHelper.GetMaskedAuthenticationKey(license.LicenseKey);
            ProductShort = productShort;
            ProductName = Ranorex.Core.License.LicenseHelper.GetProductName(productShort, flags);
            Epoch = epoch;
            // Only the F0 bits are kept in Features, so matching and sorting ignore every other
            // flag bit, including the concurrency bits read by CalcMaxLeases.
            Features = flags & ProductFeaturesFlags.F0;
            SerialNo = license.SerialNo;
            ExpirationDate = license.LicenseMetaData.ExpirationDate;
            // MaxLeases is fixed at construction and is computed from the full flags, not from the
            // masked Features.
            MaxLeases = CalcMaxLeases(productShort, flags);
            Leases = new List<LicenseLease>();
        }

        /// <summary>
        /// Gets the masked authentication key.
        /// </summary>
        public string MaskedAuthenticationKey { get; private set; }

        /// <summary>
        /// Gets the product short name.
        /// </summary>
        public char ProductShort { get; private set; }

        /// <summary>
        /// Gets the product name.
        /// </summary>
        public string ProductName { get; private set; }

        /// <summary>
        /// Gets the license epoch.
        /// </summary>
        public int Epoch { get; private set; }

        /// <summary>
        /// Gets the product features. Limited to first feature flag values.
        /// </summary>
        public ProductFeaturesFlags Features { get; private set; }

        /// <summary>
        /// Gets the license serial no.
        /// </summary>
        public int SerialNo { get; private set; }

        /// <summary>
        /// Gets the maximum number of leases allowed for this license.
        /// </summary>
        public int MaxLeases { get; private set; }

        /// <summary>
        /// Gets the list of license leases active on this license.
        /// </summary>
        public List<LicenseLease> Leases { get; private set; }

        /// <summary>
        /// Gets the license expiration date if any.
        /// </summary>
        public DateTime? ExpirationDate { get; }

        /// <summary>
        /// Gets the license filename.
        /// </summary>
        internal string FileName
        {
            get { return fileName; }
            set { fileName = value; }
        }

        /// <summary>
        /// Gets the cryptographic license.
        /// </summary>
        internal AuthenticatedLicense License => license;

        /// <summary>
        /// Gets the license text.
        /// </summary>
        internal string LicenseText => licenseText;

        /// <summary>
        /// Checks if this license info matches a given product, product flag configuration and the license epoch.
        /// </summary>
        /// <param name="product">The product short name.</param>
        /// <param name="exactMatch">If true, the <paramref name="product"/> must match this license info exactly.
        /// If false, the <paramref name="product"/>'s level must be <b>equal or higher</b> compared to
        /// this license info's.</param>
        /// <param name="epoch">The product epoch.</param>
        /// <param name="features">The product feature flags to check.</param>
        /// <returns>true if this license can be leased to a client starting the provided product.</returns>
        public bool MatchesProduct(char product, bool exactMatch, int epoch, ProductFeaturesFlags features)
        {
            // A license serves a requested epoch only if its own epoch is the same or newer; an
            // older license is never offered.
            if (Epoch < epoch)
            {
                return false;
            }

            if (!Ranorex.Core.License.LicenseHelper.AreFeaturesSupported(Features, features))
            {
                return false;
            }

            // Only the requested product is lowered, while ProductShort is compared as stored, so
            // an exact match succeeds only when ProductShort is lower case.
            var shortCmp = char.ToLowerInvariant(product);
            if (exactMatch)
            {
                return shortCmp == ProductShort;
            }

            // Without an exact match, this license is accepted when CompareProduct ranks its
            // product equal to or above the requested one.
            return Ranorex.Core.License.LicenseHelper.CompareProduct(ProductShort, shortCmp) >= 0;
        }

        /// <summary>
        /// Checks the if this license is available for leasing.
        /// </summary>
        /// <param name="product">The product short name.</param>
        /// <param name="exactMatch">If true, the <paramref name="product"/> must match this license info exactly.
        /// If false, the <paramref name="product"/>'s level must be <b>equal or higher</b> compared to
        /// this license info's.</param>
        /// <param name="epoch">The product epoch.</param>
        /// <param name="features">The product feature flags to check.</param>
        /// <returns>true if the license is available for leasing. false otherwise.</returns>
        internal bool IsAvailable(char product, bool exactMatch, int epoch, ProductFeaturesFlags features)
        {
            // All three conditions must hold, checked in this order with short-circuiting: a free
            // slot, a matching product, and either no expiration or one not yet passed by
            // LicensingSystem.TimeSource.
            return Leases.Count < MaxLeases &&
                   MatchesProduct(product, exactMatch, epoch, features) &&
                   (ExpirationDate == null || ExpirationDate >= LicensingSystem.TimeSource.UtcNow);
        }

        /// <summary>
        /// Leases this licence to a client.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <returns>The global unique connection id.</returns>
        internal string Lease(Client client)
        {
            // An existing lease for the same client is reused first, so a client that already
            // holds a lease adds a connection instead of taking a second slot.
            foreach (var lease in Leases)
            {
                var id = lease.Lease(client);
                if (id != null)
                {
                    return id;
                }
            }

            // A new lease is created only while below MaxLeases; the LicenseLease constructor
            // registers itself in the client map and opens the first connection.
            if (Leases.Count < MaxLeases)
            {
                Leases.Add(new LicenseLease(lma, this, client, out var id));
                return id;
            }

            // Null means the license is full and the client holds no lease on it.
            return null;
        }

        /// <summary>
        /// Releases this licence from a client.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <returns>True if the client held a lease and it was released successfully.</returns>
        internal bool Release(Client client)
        {
            // Find stops at the first lease whose Release returns true, so at most one lease is
            // released per call.
            return Leases.Find(ll => ll.Release(client)) != null;
        }

        /// <summary>
        /// Receives a heartbeat from a client. Must be an existing lease holder.
        /// 
        /// It is important that leases give a heartbeat from time to time to keep the available licenses up to date.
        /// </summary>
        /// <param name="client">The client.</param>
        /// <returns>True if the client held a lease and it was updated successfully.</returns>
        internal bool HeartBeat(Client client)
        {
            // Find stops at the first lease that accepts the heartbeat, so at most one lease is
            // updated per call.
            return Leases.Find(ll => ll.HeartBeat(client)) != null;
        }
        
        private int CalcMaxLeases(char productShort, ProductFeaturesFlags flags)
        {
            // Products other than 'r', 'd' and 'x' always get a single lease, whatever their flags
            // say.
            if (productShort != 'r' && productShort != 'd' && productShort != 'x')
            {
                return 1;
            }

            // Only the Concurrent bits are kept and shifted right by two to index the table. For
            // example, a masked value of 8 gives offset 2 and a limit of 3 leases, and a value of
            // 0 gives 1 lease.
            flags &= ProductFeaturesFlags.Concurrent;
            int concurrentOffset = (int)flags >> 2;

            var licensesPerDedicatedProduct = new int[] { 1, 2, 3, 4, 5, 10, 15, 20, 50, 100 };
            return licensesPerDedicatedProduct[concurrentOffset];
        }
    }
}
