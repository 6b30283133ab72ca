using System.Collections.Generic;
using Ranorex.Core;
using static Ranorex.Core.Configuration;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Contains the configuration settings of the Delphi plugin.
    /// </summary>
    public static class DelphiConfiguration
    {
        private const string PluginEnabledId = "plugin.delphi.enabled";

        /// <summary>
        /// Gets the list of plugin configuration parameters.
        /// </summary>
        public static IList<CustomConfigurationParam> Parameters =>
            new[] {
                    new CustomConfigurationParam(PluginEnabledId, "Enabled", "Delphi",
                        "Determines if the Delphi plugin is enabled", true)
            };

        internal static bool PluginEnabled
        {
            // Reads the value registered under the same id that Parameters declares, so the two
            // must stay in step.
            get { return Configuration.Current.Get<bool>(PluginEnabledId); }
            set { Configuration.Current[PluginEnabledId] = value; }
        }
    }
}
