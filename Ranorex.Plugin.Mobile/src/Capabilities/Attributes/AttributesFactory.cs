/*
 * Holds the attribute names used by the mobile capabilities and one AttributeDescriptor for each
 * name. Each descriptor is built once in the static constructor with a description resource, a
 * value type and an integer. Create looks a name up in that table and returns the descriptor
 * stored for it. Every public name constant has an entry, so Create with any of them returns a
 * descriptor, while any other string yields null rather than an exception. Nothing writes to the
 * table after the static constructor.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Plugin.Mobile.Capabilities.Android;
using Ranorex.Plugin.Mobile.Capabilities.Ios;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.Capabilities.Attributes
{
	/// <summary>
	/// Class for creating Ranorex.Core.AttributeDescriptor.
	/// </summary>
	internal static class AttributesFactory
	{
		/// <summary>
		/// Filled only by the static constructor and read only by Create. Keys use the default
		/// case-sensitive comparison, so "rid" does not find the "RId" entry.
		/// </summary>
		private static readonly Dictionary<String, AttributeDescriptor> NameToAttributeMap;

		// Device Capability Attribute Names
		public const String DeviceIdAttribute = "DeviceId";
		/// <summary>
		/// Go by the string values, not the constant names: DeviceNameAttribute is "Device", while
		/// AppDeviceName below is "DeviceName" and DeviceType is "DeviceType". All three are
		/// separate keys.
		/// </summary>
		public const String DeviceNameAttribute = "Device";
        public const String DeviceDisplayName = "DisplayName";
        public const String DeviceManufacturer = "Manufacturer";
        public const String DevicePort = "Port";
        public const String DeviceType = "DeviceType";
        public const String AppDeviceName = "DeviceName";
		public const String DeviceActiveApplication = "ActiveApplication";
		public const String DeviceDeviceConnEstablished = "DeviceConnectionEstablished";
		public const String DeviceAppConnEstablished = "AppConnectionEstablished";
		public const String DeviceInvalidConnAttempts = "InvalidConnectionAttempts";
		public const String DeviceLastConnError = "LastConnectionError";

		// MobileApp Capability Attribute Names
		public const String MobileAppNameAttribute = "Title";
		/// <summary>
		/// MobileAppNameAttribute maps to "Title" and MobileAppShortName maps to "Name", so the key
		/// text differs from the constant name.
		/// </summary>
		public const String MobileAppShortName = "Name";
		public const String OSVersion = "OSVersion";
		public const String AppVersionCode = "VersionCode";
		public const String AppVersionName = "VersionName";

		// MobileElement Capability Attribute Names
        public const String ReactNativeUiEleTestId = "TestId";
		/// <summary>
		/// Registered with type int, unlike the other element names here, which are strings.
		/// </summary>
		public const String UiEleTemporaryElementId = "TemporaryElementId";
        public const String UiEleRealClass = "PlatformClass";

        // Android specific attributes
        public const String AndroidUiEleRId = "RId";
        public const String AndroidUiEleResourceId = "ResourceId";
        public const String AndroidTextHintName = "Hint";
        /// <summary>
        /// The WebView offsets use the keys "ScrollX" and "ScrollY". They share description
        /// resources with the iOS ContentOffsetX and ContentOffsetY entries, so editing those
        /// resources changes both.
        /// </summary>
        public const String WebViewContentOffsetX = "ScrollX";
        public const String WebViewContentOffsetY = "ScrollY";
        public const String WebViewScale = "Scale";

        // IOS specific attributes
        public const String IosAccessibilityLabel = "AccessibilityLabel";
        public const String IosAccessibilitiyHint = "AccessibilityHint";
        public const String IosAccessibilityId = "AccessibilityId";
        /// <summary>
        /// Although listed here, ContentDescription is registered in the constructor's Android
        /// group, and AndroidUIElementCapability requests it.
        /// </summary>
        public const String AndroidContentDescription = "ContentDescription";
        public const String IosTag = "ControlTag";
        public const String IosLocalizationKey = "LocalizationKey";        
        /// <summary>
        /// The picker and table counts differ in type: NumberOfComponents and NumOfSections are
        /// Int32, while ComponentRowCounts, ComponentSelections and NumOfRowsPerSection are
        /// strings.
        /// </summary>
        public const String IosPickerNumberOfComponents = "NumberOfComponents";
        public const String IosComponentRowCounts = "ComponentRowCounts";
        public const String IosComponentSelections = "ComponentSelections";
        public const String IosNumberOfSections = "NumOfSections";
        public const String IosNumberOfRowsInSection = "NumOfRowsPerSection";
        public const String IosContentOffsetX = "ContentOffsetX";
        public const String IosContentOffsetY = "ContentOffsetY";
        public const String IosContentWidth = "ContentWidth";
        public const String IosContentHeight = "ContentHeight";
        /// <summary>
        /// ZoomScale, MinZoomScale and MaxZoomScale are registered as float.
        /// </summary>
        public const String IosZoomScale = "ZoomScale";
        public const String IosMinZoom = "MinZoomScale";
        public const String IosMaxZoom = "MaxZoomScale";
        public const String IosSelectedSegmentIndex = "SelectedSegmentIndex";
        public const String IosNumberOfSegments = "NumberOfSegments";

        // All platforms
        public const String DeviceOrientation = "DeviceOrientation";

        // Windows Phone specific
        public const String WinPhoneAppId = "AppId";
        /// <summary>
        /// Author is a string, while AppId is the only entry typed as Guid.
        /// </summary>
        public const String WinPhoneAuthor = "Author";

        // Both Android and iOS
        public const String ToggleButtonState = "ToggleButtonState";

        /// <summary>
        /// FormType has no section comment above it; it is registered with the element entries as a
        /// string.
        /// </summary>
        public const String FormType = "FormType";

		/// <summary>
		/// Runs once before the first use of Create. Each Add throws on a repeated key, and a throw
		/// here fails the type initializer, so every later Create call fails as well.
		/// </summary>
		static AttributesFactory()
		{
			NameToAttributeMap = new Dictionary<string, AttributeDescriptor>();

			// Each descriptor repeats its own key as its name, so key and descriptor name always
			// agree. When adding an entry, pass the same constant twice.
			NameToAttributeMap.Add(DeviceIdAttribute, new AttributeDescriptor(DeviceIdAttribute, MobileResources.DescDeviceId, typeof(String), 130));
			NameToAttributeMap.Add(DeviceNameAttribute, new AttributeDescriptor(DeviceNameAttribute, MobileResources.DescDeviceName, typeof(String), 140));
            NameToAttributeMap.Add(DeviceDisplayName, new AttributeDescriptor(DeviceDisplayName, MobileResources.DescDeviceDisplayName, typeof(String), 150));
            NameToAttributeMap.Add(DeviceManufacturer, new AttributeDescriptor(DeviceManufacturer, MobileResources.DescDeviceManufacturer, typeof(String), 120));
            NameToAttributeMap.Add(DeviceType, new AttributeDescriptor(DeviceType, MobileResources.DescDeviceType, typeof(String), 50));
            NameToAttributeMap.Add(DeviceLastConnError, new AttributeDescriptor(DeviceLastConnError, MobileResources.DescLastConnError, typeof(String), 0));
            NameToAttributeMap.Add(DeviceActiveApplication, new AttributeDescriptor(DeviceActiveApplication, MobileResources.DescDeviceActiveApplication, typeof(String), 0));
            // DeviceConnectionEstablished and AppConnectionEstablished are Boolean, and
            // InvalidConnectionAttempts is Int32, among otherwise string-typed device entries.
            NameToAttributeMap.Add(DeviceDeviceConnEstablished, new AttributeDescriptor(DeviceDeviceConnEstablished, MobileResources.DescDeviceConnectionEstablished, typeof(Boolean), 0));
            NameToAttributeMap.Add(DeviceAppConnEstablished, new AttributeDescriptor(DeviceAppConnEstablished, MobileResources.DescAppConnectionEstablished, typeof(Boolean), 0));
            NameToAttributeMap.Add(DeviceInvalidConnAttempts, new AttributeDescriptor(DeviceInvalidConnAttempts, MobileResources.DescInvalidConnectAttempts, typeof(Int32), 0));
            // Port is registered as int, so its values are numbers, not text.
            NameToAttributeMap.Add(DevicePort, new AttributeDescriptor(DevicePort, MobileResources.DescPort, typeof(int), 100));

			NameToAttributeMap.Add(MobileAppNameAttribute, new AttributeDescriptor(MobileAppNameAttribute, MobileResources.DescApplicationName, typeof(String), 250));
			NameToAttributeMap.Add(MobileAppShortName, new AttributeDescriptor(MobileAppShortName, MobileResources.DescMobileAppShortName, typeof(String), 200));

			NameToAttributeMap.Add(UiEleTemporaryElementId, new AttributeDescriptor(UiEleTemporaryElementId, MobileResources.DescMobileElementTemporaryId, typeof(int), 0));
            NameToAttributeMap.Add(UiEleRealClass, new AttributeDescriptor(UiEleRealClass, MobileResources.DescRealClass, typeof(string), 10));
			NameToAttributeMap.Add(FormType, new AttributeDescriptor(FormType, MobileResources.DescMobileFormClass, typeof(string), 5));
            // "DeviceName" sits with the element group here but is a separate key from the device
            // group's "Device".
            NameToAttributeMap.Add(AppDeviceName, new AttributeDescriptor(AppDeviceName, MobileResources.DescMobileAppDeviceName, typeof(string), 230));
            // ToggleButtonState is a bool, shared by the Android and iOS constants group.
            NameToAttributeMap.Add(ToggleButtonState, new AttributeDescriptor(ToggleButtonState, MobileResources.DescToggleButtonState, typeof(bool), 5));
            NameToAttributeMap.Add(OSVersion, new AttributeDescriptor(OSVersion, MobileResources.DescOSVersion, typeof(string), 2));
            NameToAttributeMap.Add(WebViewContentOffsetX, new AttributeDescriptor(WebViewContentOffsetX, MobileResources.DescContentOffsetX, typeof(int), 2));
            NameToAttributeMap.Add(WebViewContentOffsetY, new AttributeDescriptor(WebViewContentOffsetY, MobileResources.DescContentOffsetY, typeof(int), 2));
            // Scale is a double, whereas the iOS zoom entries are float.
            NameToAttributeMap.Add(WebViewScale, new AttributeDescriptor(WebViewScale, MobileResources.DescWebViewScale, typeof(double), 2));

            // The value type is the DeviceOrientation type from Ranorex.Core.Remoting. It is fully
            // qualified because inside this class the bare name resolves to the string constant of
            // the same name.
            NameToAttributeMap.Add(DeviceOrientation, new AttributeDescriptor(DeviceOrientation, MobileResources.DescDeviceOrientationAttribute, typeof(Ranorex.Core.Remoting.DeviceOrientation), 0));

            // VersionName and VersionCode are both registered as strings, the code included.
            NameToAttributeMap.Add(AppVersionName, new AttributeDescriptor(AppVersionName, MobileResources.DescAppVersionName, typeof(String), 0));
            NameToAttributeMap.Add(AppVersionCode, new AttributeDescriptor(AppVersionCode, MobileResources.DescAppVersionCode, typeof(String), 0));
			
			// "TestId" is the React Native key, and AndroidUIElementCapability also requests it.
			NameToAttributeMap.Add(ReactNativeUiEleTestId, new AttributeDescriptor(ReactNativeUiEleTestId, MobileResources.DescReactNativeUiEleTestId, typeof(String), 145));

			// Android
			NameToAttributeMap.Add(AndroidUiEleRId, new AttributeDescriptor( AndroidUiEleRId, MobileResources.DescUiEleRId, typeof(String), 150));
			NameToAttributeMap.Add(AndroidContentDescription, new AttributeDescriptor(AndroidContentDescription, MobileResources.DescContentDescription, typeof(String), 170));
			NameToAttributeMap.Add(AndroidUiEleResourceId, new AttributeDescriptor(AndroidUiEleResourceId, MobileResources.DescUiEleResourceId, typeof(String), 180));
            NameToAttributeMap.Add(AndroidTextHintName, new AttributeDescriptor(AndroidTextHintName, MobileResources.AndroidTextViewHintText, typeof(String), 90));

			// IOS
			NameToAttributeMap.Add(IosAccessibilityLabel, new AttributeDescriptor(IosAccessibilityLabel, MobileResources.DescAccessibilityLabel, typeof(String), 175));
			// ControlTag is Int32, the only numeric type among the iOS identifier entries
			// registered here.
			NameToAttributeMap.Add(IosTag, new AttributeDescriptor(IosTag, MobileResources.DescIosTag, typeof(Int32), 5));
			NameToAttributeMap.Add(IosAccessibilitiyHint, new AttributeDescriptor(IosAccessibilitiyHint, MobileResources.DescIosAccessibilityHint, typeof(String), 150));
			NameToAttributeMap.Add(IosAccessibilityId, new AttributeDescriptor(IosAccessibilityId, MobileResources.DescIosAccessibilityId, typeof(String), 185));
			NameToAttributeMap.Add(IosLocalizationKey, new AttributeDescriptor(IosLocalizationKey, MobileResources.DescIosLocalizationKey, typeof(String), 180));

			NameToAttributeMap.Add(IosPickerNumberOfComponents, new AttributeDescriptor(IosPickerNumberOfComponents, MobileResources.DescNumberOfComponents, typeof(Int32), 0));
			NameToAttributeMap.Add(IosComponentRowCounts, new AttributeDescriptor(IosComponentRowCounts, MobileResources.DescNumberOfComponents, typeof(String), 0));
			NameToAttributeMap.Add(IosComponentSelections, new AttributeDescriptor(IosComponentSelections, MobileResources.DescComponentSelections, typeof(String), 0));

			NameToAttributeMap.Add(IosNumberOfSections, new AttributeDescriptor(IosNumberOfSections, MobileResources.DescNumberOfSections, typeof(Int32), 0));
			NameToAttributeMap.Add(IosNumberOfRowsInSection, new AttributeDescriptor(IosNumberOfRowsInSection, MobileResources.DescNumberOfRowsInSection, typeof(String), 0));

			NameToAttributeMap.Add(IosContentOffsetX, new AttributeDescriptor(IosContentOffsetX, MobileResources.DescContentOffsetX, typeof(Int32), 0));
			NameToAttributeMap.Add(IosContentOffsetY, new AttributeDescriptor(IosContentOffsetY, MobileResources.DescContentOffsetY, typeof(Int32), 0));

			NameToAttributeMap.Add(IosContentWidth, new AttributeDescriptor(IosContentWidth, MobileResources.DescContentSizeX, typeof(int), 0));
			NameToAttributeMap.Add(IosContentHeight, new AttributeDescriptor(IosContentHeight, MobileResources.DescContentSizeY, typeof(int), 0));

            NameToAttributeMap.Add(IosMinZoom, new AttributeDescriptor(IosMinZoom, MobileResources.DescMinZoom, typeof(float), 0));
            NameToAttributeMap.Add(IosMaxZoom, new AttributeDescriptor(IosMaxZoom, MobileResources.DescMaxZoom, typeof(float), 0));
            NameToAttributeMap.Add(IosZoomScale, new AttributeDescriptor(IosZoomScale, MobileResources.DescZoomValue, typeof(float), 0));

            NameToAttributeMap.Add(IosSelectedSegmentIndex, new AttributeDescriptor(IosSelectedSegmentIndex, MobileResources.IosSelectedSegmentIndexText, typeof(int), 90));
            NameToAttributeMap.Add(IosNumberOfSegments, new AttributeDescriptor(IosNumberOfSegments, MobileResources.IosNumberOfSegmentsText, typeof(int), 90));

			// AppId takes Guid as its value type.
			NameToAttributeMap.Add(WinPhoneAppId, new AttributeDescriptor(WinPhoneAppId, MobileResources.DescWinPhoneAppId, typeof(Guid), 0));
			NameToAttributeMap.Add(WinPhoneAuthor, new AttributeDescriptor(WinPhoneAuthor, MobileResources.DescWinPhoneAuthor, typeof(String), 0));
		}

		/// <summary>
		/// Creates Ranorex.Core.AttributeDescriptor from attribute name.
		/// </summary>
		/// <returns>The attribute descriptor.</returns>
		/// <param name="attributeName">Attribute name.</param>
		public static AttributeDescriptor Create(String attributeName)
		{
			AttributeDescriptor attribute;
			// TryGetValue leaves attribute null when the name is absent, and its bool result is
			// ignored, so a miss comes back as null. A null attributeName throws
			// ArgumentNullException.
			NameToAttributeMap.TryGetValue(attributeName, out attribute);

			// Callers such as AndroidUIElementCapability place this value straight into descriptor
			// arrays, so an unregistered name there would put null in the array.
			return attribute;
		}
	}
}
