/*
 * Declares the MobileForm capability, which has a single FormType attribute, no actions and no
 * icon.
 */
using Ranorex.Core;
using Ranorex.Plugin.Mobile.Capabilities.Attributes;

namespace Ranorex.Plugin.Mobile.Capabilities
{
	public sealed class MobileFormCapability : Capability
	{
		/// <summary>
		/// Name of the capability.
		/// </summary>
		public new const string CapabilityName = "MobileForm";

		private static AttributeDescriptor[] InitAttributes
		{
			get
			{
				return new AttributeDescriptor[]
				{
                    AttributesFactory.Create("FormType")
				};
			}
		}

		/// <summary>
		/// Returns an empty array rather than null, so the base constructor gets an action list
		/// with no entries.
		/// </summary>
		private static ActionDescriptor[] InitActions
		{
			get
			{
				return new ActionDescriptor[]
				{
				};
			}
		}

		public MobileFormCapability()
			: base(CapabilityName,
                    CapabilityName,
                    MobileResources.DescMobileFormCapability
                    , null, true, InitActions, InitAttributes)
		{
		}
	}
}
