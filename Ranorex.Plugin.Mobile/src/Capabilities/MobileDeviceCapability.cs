/*
 * Declares the MobileDevice capability, which describes a device through twelve attributes and
 * three actions. The attribute names are public constants that other code can use in place of the
 * literal strings. InitAttributes turns each constant into a descriptor, and the constructor
 * passes that list, together with the action list, to the Capability base.
 */
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Plugin.Mobile.Capabilities.Actions;
using Ranorex.Plugin.Mobile.Capabilities.Attributes;
using Ranorex.Plugin.Mobile.Capabilities.ConfigParams;

namespace Ranorex.Plugin.Mobile.Capabilities
{
	public sealed class MobileDeviceCapability : Capability
	{
		/// <summary>
		/// Name of the capability.
		/// </summary>
		public new const string CapabilityName = "MobileDevice";
        /// <summary>
		/// Attribute name for the device name.
		/// </summary>
		public const string ATTRIBUTE_DEVICE_NAME = "Device";
        /// <summary>
		/// Attribute name for the device alias.
		/// </summary>
		public const string ATTRIBUTE_DEVICE_ALIAS = "DisplayName";
        /// <summary>
        /// Attribute name for the device type.
        /// </summary>
        public const string ATTRIBUTE_DEVICE_TYPE = "DeviceType";
        /// <summary>
        /// Attribute name for the device id.
        /// </summary>
        public const string ATTRIBUTE_DEVICE_ID = "DeviceId";
        /// <summary>
        /// Attribute name for the device manufacturer.
        /// </summary>
        public const string ATTRIBUTE_DEVICE_MANUFACTURER = "Manufacturer";
        /// <summary>
        /// Attribute name for the device port.
        /// </summary>
        public const string ATTRIBUTE_DEVICE_PORT = "Port";

        public const string AttributeDeviceActiveApp = "ActiveApplication";
        public const string AttributeDeviceDeviceConnEstablished = "DeviceConnectionEstablished";
        public const string AttributeDeviceAppConEstablished = "AppConnectionEstablished";
        public const string AttributeDeviceLastConnError = "LastConnectionError";
        public const string AttributeDeviceInvalidConnAttempts = "InvalidConnectionAttempts";
        /// <summary>
        /// Has the same value as MobileApplicationCapability.AttributeOSVersion, so both
        /// capabilities expose an attribute under one name.
        /// </summary>
        public const string AttributeOSVersion = "OSVersion";
        
        /// <summary>
        /// Builds a descriptor for each of the twelve attribute constants above. The alias comes
        /// before the device name, and the invalid attempt count comes before the last connection
        /// error, so the list order differs from the declaration order.
        /// </summary>
        private static AttributeDescriptor[] InitAttributes
		{
			get
			{
				return new AttributeDescriptor[]
				{
                    AttributesFactory.Create(ATTRIBUTE_DEVICE_ALIAS),
                    AttributesFactory.Create(ATTRIBUTE_DEVICE_NAME),
                    AttributesFactory.Create(ATTRIBUTE_DEVICE_TYPE),
                    AttributesFactory.Create(ATTRIBUTE_DEVICE_ID),
                    AttributesFactory.Create(ATTRIBUTE_DEVICE_MANUFACTURER),
                    AttributesFactory.Create(ATTRIBUTE_DEVICE_PORT),
                    AttributesFactory.Create(AttributeDeviceActiveApp),
				    AttributesFactory.Create(AttributeDeviceDeviceConnEstablished),
				    AttributesFactory.Create(AttributeDeviceAppConEstablished),
				    AttributesFactory.Create(AttributeDeviceInvalidConnAttempts),
				    AttributesFactory.Create(AttributeDeviceLastConnError),
				    AttributesFactory.Create(AttributeOSVersion),
				};
			}
		}

		/// <summary>
		/// StartAppAction and FetchStartableAppsListAction also appear on the iOS app capability.
		/// PressBackKeyAction is registered only here among these capabilities.
		/// </summary>
		private static ActionDescriptor[] InitActions
		{
			get
			{
				return new ActionDescriptor[]
				{
					new StartAppAction(),
					new PressBackKeyAction(),
					new FetchStartableAppsListAction()
				};
			}
		}

		/// <summary>
		/// Each construction reads both properties once, so every instance gets its own new
		/// descriptor arrays.
		/// </summary>
		public MobileDeviceCapability()
			: base(CapabilityName,
                CapabilityName,
                MobileResources.DescMobileDeviceCapability,
				MobileResources.Icons_Mobile_Device, true, InitActions, InitAttributes)
		{
		}
	}
}
