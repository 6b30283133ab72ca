using Ranorex.Core.License;

namespace Ranorex.Tools.LicenseService
{
    /// <summary>
    /// The product values of a floating license that leases are matched and sorted by.
    /// </summary>
    public interface ILicenseInfo
    {
        char ProductShort { get; }

        int Epoch { get; }

        ProductFeaturesFlags Features { get; }
    }
}
