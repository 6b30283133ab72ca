/*
 * Declares the "IosElement" capability, which adds three iOS element attributes and no actions on
 * top of the Capability base.
 */
using Ranorex.Core;
using Ranorex.Plugin.Mobile.Capabilities.Attributes;

namespace Ranorex.Plugin.Mobile.Capabilities.Ios
{
	internal class IosUIElementCapability : Capability
	{

		public static readonly string NAME = "IosElement";

		private static AttributeDescriptor[] InitAttributes
		{
			get
			{
				return new AttributeDescriptor[]
				{
					AttributesFactory.Create("AccessibilityHint"),
					AttributesFactory.Create("ControlTag"),
					AttributesFactory.Create("LocalizationKey")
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
		/// Reuses the iOS element description that the scroll view and table capabilities also
		/// pass, with a null icon.
		/// </summary>
		public IosUIElementCapability()
			: base(NAME, NAME,
                MobileResources.DescIosUIElementCapability,
				null, true, InitActions, InitAttributes)
		{
		}
	}
}
