/*
 * Declares an iOS segmented control capability with two attributes, the selected segment index and
 * the number of segments, and an empty action list.
 */
using Ranorex.Core;
using Ranorex.Plugin.Mobile.Capabilities.Attributes;

namespace Ranorex.Plugin.Mobile.Capabilities.Ios
{
	/// <summary>
	/// A capability providing segment buttons functionality and attributes.
	/// </summary>
	internal class IosSegmentedControlCapability : Capability
	{
		/// <summary>
		/// Name of the capability.
		/// </summary>
		public new static readonly string CapabilityName = "IosSegmentedControl";


		private static AttributeDescriptor[] InitAttributes
		{
			get
			{
				return new AttributeDescriptor[]
				{
					AttributesFactory.Create("SelectedSegmentIndex"),
					AttributesFactory.Create("NumberOfSegments")
				};
			}
		}

		private static ActionDescriptor[] InitActions
		{
			get
			{
				return new ActionDescriptor[]
				{
				};
			}
		}

		/// <summary>
		/// Passes null for the icon. CapabilityName is static readonly, so the static initializer
		/// sets it before any instance constructor runs, and it is already filled in here.
		/// </summary>
		public IosSegmentedControlCapability()
			: base(CapabilityName,
                CapabilityName,
                MobileResources.DescMobileSegmentedControlCapability,
                null, true, InitActions, InitAttributes)
		{
		}
	}
}
