using System;

namespace Infralution.Licensing
{
    /// <summary>
    /// Values of a license beyond its key and product; a license without an expiration date does not expire.
    /// </summary>
    internal class LicenseMetaData
    {
        public DateTime? ExpirationDate { get; internal set; }
    }
}
