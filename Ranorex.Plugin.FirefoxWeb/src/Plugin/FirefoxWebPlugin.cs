/*
 * Registers the FirefoxWeb flavor with the core, supplying its one flavor instance and three
 * lineage glue rules, for documents, children and object children.
 */
using System.Collections.Generic;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    public class FirefoxWebPlugin
        : FlavorPlugin
    {
        /// <summary>
        /// Passed to the base class as the plugin's flavor name.
        /// </summary>
        internal const string FlavorName = "FirefoxWeb";

        /// <summary>
        /// The capability and type-pair arrays are empty, so this plugin registers none of its own.
        /// </summary>
        public FirefoxWebPlugin()
            : base(FlavorName, "A plugin for Mozilla Firefox DOM implementations (Requires Ranorex automation addon for Firefox).", "http://www.ranorex.com",
            new Capability[] { }, new Flavor[] { FirefoxWebFlavor.Instance }, new LineageGlueRule[] { new FirefoxWebDocumentRule(), new FirefoxWebChildrenRule(),  new FirefoxWebObjectChildrenRule() },
                   new KeyValuePair<string, System.Type>[] { })
        {
        }
    }
}
