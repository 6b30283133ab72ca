using Ranorex.Core;
using Ranorex.Plugin.Mobile.Capabilities.Actions;
using Ranorex.Plugin.Mobile.Capabilities.Attributes;

namespace Ranorex.Plugin.Mobile.Capabilities
{
	public sealed class MobileApplicationCapability : Capability
	{
		/// <summary>
		/// Name of the capability.
		/// </summary>
		public new const string CapabilityName = "MobileApp";
		/// <summary>
		/// Attribute name for the device name.
		/// </summary>
		public const string AttributeDeviceName = "DeviceName";
		/// <summary>
		/// Attribute name for the application title.
		/// </summary>
		public const string AttributeAppName = "Title";
		/// <summary>
		/// Attribute name for the application short name. Mapps to Bundle name in iOS.
		/// </summary>
		public const string AttributeAppShortName = "Name";
		/// <summary>
		/// Attribute name for the application OS version.
		/// </summary>
		public const string AttributeOSVersion = "OSVersion";
		/// <summary>
		/// The version name (application version in Android).
		/// </summary>
		public const string AttributeAppVersionName = "VersionName";
		/// <summary>
		/// The version code (build version in Android).
		/// </summary>
		public const string AttributeAppVersionCode = "VersionCode";

		private static AttributeDescriptor[] InitAttributes
		{
			get
			{
				return new AttributeDescriptor[]
				{
					AttributesFactory.Create(AttributeAppName),
					AttributesFactory.Create(AttributeAppShortName),
					AttributesFactory.Create(AttributeDeviceName),
					AttributesFactory.Create(AttributeOSVersion),
					AttributesFactory.Create("DeviceOrientation"),
                    AttributesFactory.Create(AttributeAppVersionName),
					AttributesFactory.Create(AttributeAppVersionCode)
				};
			}
		}

		private static ActionDescriptor[] InitActions
		{
			get
			{
				return new ActionDescriptor[]
				{
					new SetOrientationAction()
				};
			}
		}

		public MobileApplicationCapability()
			: base(CapabilityName,
                CapabilityName,
				MobileResources.DescMobileApplicationCapability,
				MobileResources.Icons_Mobile_Device, true, InitActions, InitAttributes)
		{
		}
	}
}
