/*
 * Registers the WebDriver plugin by passing its name, description, capabilities, flavor, glue
 * rules, adapter types and configuration parameters to the FlavorPlugin base constructor. Each
 * list comes from a static helper evaluated while the constructor arguments are built. Glue rules
 * and configuration parameters pass through FeatureFlagEnabled. When FeatureFlags.WebDriver is
 * off, none of them are registered, while capabilities, flavors and adapters stay.
 */
using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Libs;
using Ranorex.Plugin.Integrate;
using Ranorex.Plugin.Integrate.Capabilities;
using Ranorex.Plugin.Integrate.ConfigParams;
using Ranorex.Plugin.Integrate.Rules;
using System.Collections.Generic;

namespace Ranorex.Plugin
{
    internal sealed class WebDriverPlugin : FlavorPlugin
    {
        static WebDriverPlugin()
        {
        }

        /// <summary>
        /// The static helpers run in the argument list, before the base constructor body, so every
        /// list is ready when FlavorPlugin receives it.
        /// </summary>
        public WebDriverPlugin() : base(
            name: "WebDriver",
            description: Localization.PluginDescription,
            url: "http://vendor.example",
            capabilites: InitCapabilities(),
            flavors: InitFlavors(),
            glueRules: InitGlueRules(),
            adapterTypes: InitAdapters(),
            configurationParams: InitCustomParams()
        )
        {
        }

        private static IList<Capability> InitCapabilities()
        {
            return new List<Capability>
            {
                new WebDriverDocumentCapability(),
                new WebDriverEndpointCapability()
            };
        }

        private static IList<Flavor> InitFlavors()
        {
            return new List<Flavor>
            {
                WebDriverFlavor.Instance,
            };
        }

        private static IList<LineageGlueRule> InitGlueRules()
        {
            return FeatureFlagEnabled<LineageGlueRule>(
                new WebDriverDocumentGlueRule(),
                new WebDriverDocumentElementGlueRule(),
                new WebDriverDocumentAlertGlueRule()
                );
        }

        /// <summary>
        /// Maps each name to its adapter type: the endpoint capability name to WebDriver, and the
        /// document adapter name to WebDriverDocument.
        /// </summary>
        private static IList<KeyValuePair<string, System.Type>> InitAdapters()
        {
            return new List<KeyValuePair<string, System.Type>>
            {
                new KeyValuePair<string, System.Type>(
                    WebDriverEndpointCapability.CapabilityName,
                    typeof(WebDriver)),

                new KeyValuePair<string, System.Type>(
                    WebDriverDocumentCapability.AdapterName,
                    typeof(WebDriverDocument))
            };
        }

        private static IList<CustomConfigurationParam> InitCustomParams()
        {
            return FeatureFlagEnabled<CustomConfigurationParam>(
                new WebDriverCallTimeoutParam(),
                new WebDriverDomFetchModeConfigParam(),
                new WebDriverTabAutomationParam(),
                new WebDriverAttachToOpenSessions(),
                new WebDriverDomUpdateInterval(),
                new WebDriverScreenshotUpdateInterval(),
                new WebDriverUpdateScreenshotAfterDomChange()
                );
        }

        /// <summary>
        /// The flag is read on every call, which means each time a WebDriverPlugin is constructed.
        /// When it is off, the result is a new empty list rather than null. Example: with the flag
        /// off, InitCustomParams returns zero parameters instead of seven, and InitGlueRules
        /// returns zero rules instead of three.
        /// </summary>
        private static IList<T> FeatureFlagEnabled<T>( params T[] enable )
        {
            if ( FeatureFlags.WebDriver )
            {
                return new List<T>( enable );
            }
            else
            {
                return new List<T>();
            }
        }
    }

}
