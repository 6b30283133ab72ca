/*
 * Declares an iOS picker capability with SelectComponentRowAction and three attributes covering
 * the components, their row counts and their selections.
 */
using Ranorex.Core;
using Ranorex.Plugin.Mobile.Capabilities.Actions;
using Ranorex.Plugin.Mobile.Capabilities.Attributes;

namespace Ranorex.Plugin.Mobile.Capabilities.Ios
{
	public class IosUIPickerCapability : Capability
	{
		public static readonly string CapabilityName = "IosPicker";

		/// <summary>
		/// The static properties are declared after this constructor, but textual order does not
		/// matter: each one is evaluated when the base call runs.
		/// </summary>
		public IosUIPickerCapability()
			: base(CapabilityName,
                CapabilityName,
                MobileResources.DescMobilePickerCapability,
                MobileResources.Icons_Mobile_Picker, true, InitActions, InitAttributes)
		{
		}

		private static ActionDescriptor[] InitActions
		{
			get
			{
				return new ActionDescriptor[]
				{
					new SelectComponentRowAction()
				};
			}
		}

		private static AttributeDescriptor[] InitAttributes
		{
			get
			{
				return new AttributeDescriptor[] {
					AttributesFactory.Create("NumberOfComponents"),
					AttributesFactory.Create("ComponentRowCounts"),
					AttributesFactory.Create("ComponentSelections")
				};
			}
		}
	}
}
