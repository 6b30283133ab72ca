using System.Collections.Generic;
using Ranorex.Core;
using CustomConfigurationParam = Ranorex.Core.Configuration.CustomConfigurationParam;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Configuration options for the WinForms.Core plugin.
    /// </summary>
    public static class WinFormsCoreConfiguration
    {
        /// <summary>
        /// This key has to match the name registered in Parameters; the option only takes effect
        /// once the AUT is restarted.
        /// </summary>
        internal const string UseLegacySerializationMechanism = "plugins.winformscore.uselegacyserializationmechanism";
        internal const string EnableSerializationTracing = "plugins.winformscore.enableserializationtracing";

        /// <summary>
        /// Use previous serialization library instead of the new one introduced in plugin version 13.0. Defaults to <c>false</c>.
        /// <para>Can be adjusted in a call to `CoreTest#SetConfigurationOption`.</para>
        /// </summary>
        public static bool UseLegacySerialization
        {
            // Reads the current configuration each time, so a change made during a test run is
            // seen on the next read.
            get => Ranorex.Core.Configuration.Current.Get<bool>(UseLegacySerializationMechanism);
            set => Ranorex.Core.Configuration.Current[UseLegacySerializationMechanism] = value;
        }

        /// <summary>
        /// Enable tracing logs for the new serialization. Defaults to <c>false</c>.
        /// <para>Can be adjusted in a call to `CoreTest#SetConfigurationOption`.</para>
        /// </summary>
        public static bool EnableTracing
        {
            get => Ranorex.Core.Configuration.Current.Get<bool>(EnableSerializationTracing);
            set => Ranorex.Core.Configuration.Current[EnableSerializationTracing] = value;
        }

        /// <summary>
        /// Exposed as IEnumerable so callers cannot add to or replace the registered parameters.
        /// </summary>
        internal static IEnumerable<CustomConfigurationParam> Parameters => parameters;

        private static readonly IList<CustomConfigurationParam> parameters = new CustomConfigurationParam[] {
            new CustomConfigurationParam(
                UseLegacySerializationMechanism,
                "Use a legacy serialization mechanism",
                WinFormsCoreConstants.FlavorDisplayName,
                "A new faster serialization mechanism is being used. Please use the legacy serialization mechanism in case of any issues caused by the new one. Make sure to restart an AUT after changing this setting.",
                false
            ),
            new CustomConfigurationParam(
                EnableSerializationTracing,
                "Enable tracing logs for the new serialization",
                WinFormsCoreConstants.FlavorDisplayName,
                "Enable tracing logs for the new serialization mechanism. This option can be used to gather serialization logs for support analysis, logs are gathered into 2 files: C:\\Temp\\Ranorex\\RanorexLogs_Server.txt and C:\\Temp\\Ranorex\\RanorexLogs_Client.txt.",
                false
            )
        };
    }
}
