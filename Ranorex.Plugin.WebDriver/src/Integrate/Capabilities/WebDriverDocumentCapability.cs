/*
 * Declares the WebDriverDocument capability. Its adapter name serves as both name and display
 * name, and it has a localized description, no icon and no attributes. Its two actions switch into
 * a frame and back to the parent.
 */
using Ranorex.Core;
using Ranorex.Plugin.Integrate.Flavor;

namespace Ranorex.Plugin.Integrate.Capabilities
{
    internal sealed class WebDriverDocumentCapability :
        Capability
    {
        public static readonly string AdapterName = "WebDriverDocument";
        /// <summary>
        /// Identifier is derived from AdapterName, so AdapterName must stay declared above it,
        /// because static field initializers run in textual order.
        /// </summary>
        public static readonly string Identifier = CreateCaseInsensitiveIdentifier(AdapterName);

        public WebDriverDocumentCapability() :
            base(AdapterName,
                AdapterName,
                Localization.WebDriverDocumentCapabilityDescription,
                null,
                true,
                InitActions,
                new AttributeDescriptor[0])
        {
        }

        /// <summary>
        /// A fresh array is built on each read. Both actions are nested types of the document
        /// flavor element.
        /// </summary>
        private static ActionDescriptor[] InitActions =>
            new ActionDescriptor[]
            {
                new WebDriverDocumentFlavorElement.SwitchToFrameAction(),
                new WebDriverDocumentFlavorElement.SwitchToParentAction()
            };
    }
}
