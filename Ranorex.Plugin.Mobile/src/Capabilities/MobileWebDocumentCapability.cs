/*
 * Declares the MobileWebDocument capability, which exposes the ScrollX, ScrollY and Scale
 * attributes and no actions.
 */
using Ranorex.Core;
using Ranorex.Plugin.Mobile.Capabilities.Attributes;

namespace Ranorex.Plugin.Mobile.Capabilities
{
	/// <summary>
	/// The class is not sealed, so it can serve as a base class.
	/// </summary>
	public class MobileWebDocumentCapability : Capability
	{
		/// <summary>
		/// Name of the capability.
		/// </summary>
		public new const string CapabilityName = "MobileWebDocument";

		private static AttributeDescriptor[] InitAttributes
		{
			get
			{
				return new AttributeDescriptor[]
				{
					AttributesFactory.Create("ScrollX"),
                	AttributesFactory.Create("ScrollY"),
					AttributesFactory.Create("Scale")
				};
			}
		}

		/// <summary>
		/// Returns a new empty array on each read rather than null.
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

		public MobileWebDocumentCapability()
			: base(CapabilityName,
                CapabilityName,
				MobileResources.DescMobileWebDocument,
				MobileResources.Icons_Mobile_WebDocument, true, InitActions, InitAttributes)
		{
		}
	}
}
