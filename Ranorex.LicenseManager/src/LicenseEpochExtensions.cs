using System.Globalization;

namespace Ranorex.LicenseManager {
    /// <summary>
    /// A license epoch counts months, epoch 101 being January 2009.
    /// </summary>
    internal static class LicenseEpochExtensions {
        public static System.DateTime EpochValidUntil(this int epoch) {
            return new System.DateTime((epoch - 101) / 12 + 2009, (epoch - 101) % 12 + 1, 1, 0, 0, 0, System.DateTimeKind.Local);
        }
    }
}
