/*
 * Looks up localized texts by resource key from the assembly's Localization resources.
 */
using System.Globalization;
using System.Resources;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Texts of the CEF plug-in, from Localization.resx.
    /// </summary>
    internal static class Localization
    {
        private static readonly ResourceManager ResourceManager =
            new ResourceManager("Ranorex.Plugin.Localization", typeof(Localization).Assembly);

        /// <summary>
        /// nameof keeps the key equal to the property name, and each read looks the text up again
        /// in the current UI culture.
        /// </summary>
        internal static string TlInvalidHostState2A => ResourceManager.GetString(nameof(TlInvalidHostState2A), CultureInfo.CurrentUICulture);
    }
}
