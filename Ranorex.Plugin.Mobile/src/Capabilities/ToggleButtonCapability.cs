/*
 * Declares the ToggleButton capability with a single ToggleButtonState attribute, no actions and
 * the toggleButton icon resource.
 */
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Plugin.Mobile.Capabilities.Attributes;

namespace Ranorex.Plugin.Mobile.Capabilities
{
	/// <summary>
	/// A capability providing toggle button functionality and attributes.
	/// </summary>
	public sealed class ToggleButtonCapability : Capability
	{
		/// <summary>
		/// Name of the capability.
		/// </summary>
		public new const string CapabilityName = "ToggleButton";


		/// <summary>
		/// new ActionDescriptor[0] builds the same empty array as the empty initializer lists used
		/// in the other capabilities.
		/// </summary>
		private static ActionDescriptor[] InitActions
		{
			get
			{
				return new ActionDescriptor[0];
			}
		}

		private static AttributeDescriptor[] InitAttributes
		{
			get
			{
				return new AttributeDescriptor[]
				{
					AttributesFactory.Create("ToggleButtonState")
				};
			}
		}

		/// <summary>
		/// Passes false as the fifth base argument, whereas every other capability declared
		/// alongside this one passes true.
		/// </summary>
		public ToggleButtonCapability()
			: base(CapabilityName,
                    CapabilityName,
                    MobileResources.DescToggleButtonCapability,
                    MobileResources.toggleButton, false, InitActions, InitAttributes)
		{
		}
	}
}
