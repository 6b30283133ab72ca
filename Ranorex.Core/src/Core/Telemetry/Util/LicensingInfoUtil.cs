#if ALLOW_LICENSING
using Infralution.Licensing;
#endif
using Keygen.Licensing;
using Ranorex.Core.License;
using Ranorex.Libs;

namespace Ranorex.Core.Telemetry.Util;

internal static class LicensingInfoUtil
{
    internal class LicenseInfo
    {
        public int            Serial { get; set; } = -1;
        public LicenseProductType Product { get; set; } = LicenseProductType.Unknown;
        public LicenseType    Type { get; set; } = LicenseType.Unknown;
        public LicenseState   State { get; set; } = LicenseState.Unknown;
        public bool           IsTrial()            => State is LicenseState.Trial or LicenseState.LimitedTrial or LicenseState.ExtendedTrial;
    }

    public enum LicenseState
    {
        Licensed,
        Trial,
        ExtendedTrial,
        LimitedTrial,
        Unknown
    }

    public enum LicenseType
    {
        NodeLocked,
        Floating,
        Subscription,
        Unknown
    }

    public enum LicenseProductType
    {
        Enterprise,
        Runtime,
        Unknown
    }

    private static readonly object lockObject = new object();
    private static LicenseInfo? cachedLicenseInformation = null;

    public static LicenseInfo GetInfo()
    {
        if (cachedLicenseInformation != null)
        {
            return cachedLicenseInformation;
        }

        lock (lockObject)
        {
            var retVal = new LicenseInfo();
            var license = ElementEngine.GetCurrentlyUsedLicense();
            if (license != null)
            {
                var licenseType = license.ParseProductInfo(out _, out var licenseFlags);
                retVal.Serial = license.SerialNo;
                retVal.Type = licenseType.IsFloatingLicense() ? LicenseType.Floating : LicenseType.NodeLocked;
                retVal.Product = char.ToLowerInvariant(licenseType) == 'r' ? LicenseProductType.Runtime : LicenseProductType.Enterprise;
                if (licenseType.IsEvaluationLicense())
                {
                    if ((licenseFlags & ProductFeaturesFlags.Trial7Days) == ProductFeaturesFlags.Trial7Days)
                    {
                        retVal.State = LicenseState.LimitedTrial;
                    }
                    else
                    {
                        retVal.State = LicenseState.ExtendedTrial;
                    }
                }
                else
                {
                    retVal.State = LicenseState.Licensed;
                }

                cachedLicenseInformation = retVal;
                return retVal;
            }

            var (keyGenLicense, entitlements) = ElementEngine.GetValidatedCurrentlyUsedSubscriptionLicense();

            if (keyGenLicense != null && entitlements != null)
            {
                retVal.Type = LicenseType.Subscription;
                retVal.State = LicenseState.Licensed;
                var licenseCodes = entitlements.Select(x => x.Attributes.Code).ToArray();
                if (licenseCodes.Contains("RANOREX_ENTERPRISE"))
                {
                    retVal.Product = LicenseProductType.Enterprise;
                } else if (licenseCodes.Contains("RANOREX_RUNTIME"))
                {
                    retVal.Product = LicenseProductType.Runtime;
                }
                cachedLicenseInformation = retVal;
                return retVal;

            }
            retVal.Product = RanorexEnvironment.IsRanorexApplication ? LicenseProductType.Enterprise : LicenseProductType.Runtime;
            retVal.Type    = LicenseType.NodeLocked;
            retVal.State   = LicenseState.Trial;

            return retVal;
        }
    }
}
