/*
 * Defines the Android UI element capability with no icon, four attributes taken from
 * AttributesFactory and no actions. The "RId" attribute is also named as its label attribute.
 */
using Ranorex.Core;
using Ranorex.Plugin.Mobile.Capabilities.Attributes;

namespace Ranorex.Plugin.Mobile.Capabilities.Android
{
    internal class AndroidUIElementCapability : Capability
    {
        public const string NAME = "AndroidElement";

        public AndroidUIElementCapability() :
			base(NAME, NAME, MobileResources.DescMobileUiElementCapability, null,
				true,
				actions: InitActions,
				attributes: InitAttributes,
				labelAttributeName: AttributesFactory.AndroidUiEleRId)
        {
        }

        private static AttributeDescriptor[] InitAttributes
        {
            get
            {
                // AttributesFactory.Create returns null for unregistered names. Each of these four
                // names has an entry in its table, so no slot here is null.
                return new AttributeDescriptor[]
                {
                    AttributesFactory.Create (AttributesFactory.AndroidUiEleRId),
                    AttributesFactory.Create (AttributesFactory.AndroidUiEleResourceId),
                    AttributesFactory.Create (AttributesFactory.AndroidContentDescription),
                    AttributesFactory.Create (AttributesFactory.ReactNativeUiEleTestId)
                };
            }
        }

        private static ActionDescriptor [] InitActions
        {
            get
            {
                // No element actions are declared; the array is empty rather than null.
                return new ActionDescriptor[]
                {
                };
            }
        }
    }
}
