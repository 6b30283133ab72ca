/*
 * Declares the MobileUiElement capability. Its attributes are AccessibilityLabel, AccessibilityId,
 * TemporaryElementId and PlatformClass, and its actions are touch and orientation actions.
 */
using Ranorex.Core;

using Ranorex.Plugin.Mobile.Capabilities.Actions;
using Ranorex.Plugin.Mobile.Capabilities.Attributes;

namespace Ranorex.Plugin.Mobile.Capabilities
{
	public sealed class MobileUiElementCapability : Capability
	{
		/// <summary>
		/// Name of the capability.
		/// </summary>
		public new const string CapabilityName = "MobileUiElement";

		private static AttributeDescriptor[] InitAttributes
		{
			get
			{
				return new AttributeDescriptor[]
				{
                    AttributesFactory.Create("AccessibilityLabel"),
                    AttributesFactory.Create("AccessibilityId"),
                    AttributesFactory.Create("TemporaryElementId"),
                    AttributesFactory.Create("PlatformClass")
				};
			}
		}

		/// <summary>
		/// SetOrientationAction is also registered on MobileApplicationCapability, so both
		/// capabilities offer it. Each registration builds its own action instance.
		/// </summary>
		private static ActionDescriptor[] InitActions
		{
			get
			{
				return new ActionDescriptor[]
				{
                    new TouchAction(),
                    new SetOrientationAction()
				};
			}
		}

        /// <summary>
        /// Uses the Icons_Mobile_Devices resource, not the Icons_Mobile_Device one that the device
        /// and app capabilities use.
        /// </summary>
        public MobileUiElementCapability()
            : base(CapabilityName,
                    CapabilityName,
                    MobileResources.DescMobileUiElementCapability,
                    MobileResources.Icons_Mobile_Devices, true, InitActions, InitAttributes)
        {
        }
    }
}
