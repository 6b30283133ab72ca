/*
 * Declares the WebDriver endpoint capability, with its icon, a single StartBrowser action and one
 * string attribute, DisplayName. The endpoint flavor element reports this Identifier as its only
 * and preferred capability. It dispatches the declared action and attribute by the same names.
 */
using Ranorex.Core;
using Ranorex.Plugin.Integrate.Flavor;

namespace Ranorex.Plugin.Integrate.Capabilities
{
    internal sealed class WebDriverEndpointCapability :
        Capability
    {
        public static readonly string CapabilityName = "WebDriver";
        public static readonly string Identifier = CreateCaseInsensitiveIdentifier("WebDriver");
        /// <summary>
        /// Must match the "DisplayName" key of the endpoint flavor element's attribute getters, so
        /// the declared attribute resolves to a value.
        /// </summary>
        public const string EndpointDisplayName = "DisplayName";

        public WebDriverEndpointCapability() :
            base(CapabilityName,
                CapabilityName,
                Localization.WebDriverEndpointCapabilityDescription,
                Localization.Icons_WebDriver_Endpoint,
                true,
                InitActions,
                InitAttributes)
        {
        }

        /// <summary>
        /// StartBrowser is the only action the endpoint flavor element registers for name-based
        /// dispatch.
        /// </summary>
        private static ActionDescriptor[] InitActions =>
            new[]
                {
                    new WebDriverEndpointFlavorElement.StartBrowserAction()
                };

        private static AttributeDescriptor[] InitAttributes =>
            new[]
                {
                    new AttributeDescriptor(
                        EndpointDisplayName,
                        Localization.WebDriverDisplayNameDescription,
                        typeof(string),
                        150)
                };
    }
}
