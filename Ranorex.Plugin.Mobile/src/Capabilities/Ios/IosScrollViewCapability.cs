/*
 * Declares an iOS scroll view capability with seven attributes and no actions. The attributes
 * cover content offset, content size and zoom scale, and the capability uses the core scroll bar
 * icon.
 */
using Ranorex.Core;
using Ranorex.Plugin.Mobile.Capabilities.Attributes;

namespace Ranorex.Plugin.Mobile.Capabilities.Ios
{
	internal class IosScrollViewCapability : Capability
	{
		/// <summary>
		/// Name of the capability.
		/// </summary>
		public new const string CapbilityName = "IosScrollView";

		/// <summary>
		/// Each attribute is created from its name alone, and this order is the order handed to the
		/// base constructor.
		/// </summary>
		private static AttributeDescriptor[] InitAttributes
		{
			get
			{
				return new AttributeDescriptor[]
				{
					AttributesFactory.Create("ContentOffsetX"),
					AttributesFactory.Create("ContentOffsetY"),
					AttributesFactory.Create("ContentWidth"),
					AttributesFactory.Create("ContentHeight"),
					AttributesFactory.Create("ZoomScale"),
					AttributesFactory.Create("MinZoomScale"),
					AttributesFactory.Create("MaxZoomScale"),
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
        /// The same name is passed as both the first and the second base arguments.
        /// </summary>
        public IosScrollViewCapability()
            : base(CapbilityName,
                CapbilityName,
                MobileResources.DescIosUIElementCapability, CoreResources.ScrollBar, true, InitActions, InitAttributes)
        {
        }
	}
}
