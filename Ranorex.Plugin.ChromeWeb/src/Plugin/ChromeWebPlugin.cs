/*
 * Registers the Chrome web flavor with the automation core. It supplies the flavor name, the
 * single ChromeWebFlavor instance, four lineage glue rules that attach documents, children,
 * drop-downs and embedded objects, and one configuration switch that controls launching with
 * forced renderer accessibility.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core;
using static Ranorex.Core.Configuration;

namespace Ranorex.Plugin
{
    /// <summary>
    /// This plugin provides access to a Chrome browser.
    /// </summary>
    public class ChromeWebPlugin : FlavorPlugin
    {
        /// <summary>
        /// Flavor identifier shared with ChromeWebFlavorElement, which passes it lowercased to its
        /// base constructor.
        /// </summary>
        internal const string FlavorName = "ChromeWeb";

        /// <summary>
        /// Initializes a new instance of the <see cref="ChromeWebPlugin"/> class.
        /// </summary>
        public ChromeWebPlugin() : base(
            ChromeWebPlugin.FlavorName,
            "A plugin for Google Chrome DOM implementations (Requires Ranorex automation addon for Chrome).",
            "http://www.ranorex.com",
            new List<Capability>(),
            new List<Flavor> { ChromeWebFlavor.Instance },
            new List<LineageGlueRule> { new ChromeWebDocumentRule(), new ChromeWebChildrenRule(), new ChromeWebDropDownMsaaRule(), new ChromeWebObjectChildrenRule() },
            new List<KeyValuePair<string, Type>>(),
            new List<CustomConfigurationParam>
                {
                    new CustomConfigurationParam(
                        "plugins.web.chrome.ForceAccessibleRenderer",
                        "Enable Chromium renderer accessibility.",
                        "Web",
                        "When enabled, Chromium-family browsers are started with '--force-renderer-accessibility' to enable better object recognition outside the actual DOM and browser-internal pages inaccessible to extensions. Can negatively impact web performance.",
                        true)
                }
            )
        { }
    }
}
