/*
 * Assembles the WPF.Core plugin from its display name, description, capabilities, the single
 * flavor, the glue rules, the adapters and the configuration parameters.
 */
using System;
using System.Linq;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>Registers the WPF.Core capabilities, adapters, flavor and rules in the plugin model.</summary>
    public sealed class WpfCorePlugin : FlavorPlugin
    {
        private const string PluginDescription = "A plugin for the Windows Presentation Foundation, served from inside the application.";

        /// <summary>
        /// Static, so the plugin and the rules that take a flavor share this single flavor
        /// instance.
        /// </summary>
        private static readonly WpfCoreFlavor flavor = new WpfCoreFlavor();

        /// <summary>
        /// The generic children rule returns early for spread-grid elements, so grid cells are
        /// created only by the grid children rule listed after it.
        /// </summary>
        public WpfCorePlugin()
            : base(WpfCoreConstants.FlavorDisplayName,
                   PluginDescription,
                   string.Empty,
                   WpfCapabilities.Capabilities,
                   new Flavor[] { flavor },
                   new LineageGlueRule[]
                   {
                       new WpfCoreRootRule(flavor),
                       new WpfCoreChildrenRule(),
                       new WpfCoreHwndHostRule(),
                       new WpfCoreChildWin32Rule(),
                       new WpfGcSpreadGridRule(flavor),
                       new WpfGcSpreadGridChildrenRule(flavor)
                   },
                   WpfCapabilities.Adapters,
                   WpfCoreConfiguration.Parameters.ToList())
        {
        }
    }
}
