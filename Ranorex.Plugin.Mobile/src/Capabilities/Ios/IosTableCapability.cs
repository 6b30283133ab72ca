/*
 * Declares an iOS table capability whose attributes report the number of sections and the rows per
 * section. Its only action is ScrollTableAction.
 */
using Ranorex.Core;
using Ranorex.Plugin.Mobile.Capabilities.Actions;
using Ranorex.Plugin.Mobile.Capabilities.Attributes;

namespace Ranorex.Plugin.Mobile.Capabilities.Ios
{
	internal class IosTableCapability : Capability
	{
        public const string CapbilityName = "IosTable";

        private static AttributeDescriptor[] InitAttributes
        {
            get
            {
                return new AttributeDescriptor[]
                {
                        AttributesFactory.Create("NumOfSections"),
                        AttributesFactory.Create("NumOfRowsPerSection")
                };
            }
        }

		private static ActionDescriptor[] InitActions
		{
			get
			{
				return new ActionDescriptor[]
				{
					new ScrollTableAction()
				};
			}
		}

        /// <summary>
        /// CapbilityName is a const, so its value is fixed into this base call at compile time.
        /// Null is passed for the icon.
        /// </summary>
        public IosTableCapability()
            : base(CapbilityName,
                CapbilityName,
                MobileResources.DescIosUIElementCapability,
                null,
                true, InitActions, InitAttributes)
        {
        }
	}
}
