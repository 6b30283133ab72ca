/*
 * Exposes each text as a property that looks up the resource named like the property, via nameof,
 * in the current UI culture on every read. Program fills ErrorNoTestSuite1A and
 * ErrorCouldNotConnect1A with string.Format and one value.
 */
using System.Globalization;
using System.Resources;

namespace Ranorex.AgentExecutor
{
    /// <summary>
    /// Texts of the agent run, from Localization.resx.
    /// </summary>
    internal static class Localization
    {
        /// <summary>
        /// The base name must match the embedded resource name, or lookups throw
        /// MissingManifestResourceException.
        /// </summary>
        private static readonly ResourceManager ResourceManager =
            new ResourceManager("Ranorex.AgentExecutor.Localization", typeof(Localization).Assembly);

        internal static string DownloadError2A => Get(nameof(DownloadError2A));
        internal static string ErrorCouldNotConnect1A => Get(nameof(ErrorCouldNotConnect1A));
        internal static string ErrorInvalidArguments => Get(nameof(ErrorInvalidArguments));
        internal static string ErrorNoTestSuite1A => Get(nameof(ErrorNoTestSuite1A));
        internal static string InfoDownloadUri1A => Get(nameof(InfoDownloadUri1A));
        internal static string UnzippedReportFileNameWarning => Get(nameof(UnzippedReportFileNameWarning));
        internal static string UpdateErrorDefaultMessage => Get(nameof(UpdateErrorDefaultMessage));

        private static string Get(string name)
        {
            // GetString returns null for a name missing from the resources.
            return ResourceManager.GetString(name, CultureInfo.CurrentUICulture);
        }
    }
}
