/*
 * Registers the stored devices list as a custom configuration parameter in the Mobile category,
 * passing a new XML node named data to the base.
 */
using Ranorex.Libs.Xml;
using static Ranorex.Core.Configuration;

namespace Ranorex.Plugin.Mobile.Capabilities.ConfigParams
{
	sealed internal class StoredDevicesConfigParam : CustomConfigurationParam
	{
		/// <summary>
		/// The display name here is a literal string, not a resource.
		/// </summary>
		public StoredDevicesConfigParam()
			: base(StoredDevicesConfigParam.ParamName,
			"Stored devices", "Mobile",
				MobileResources.DescStoredDevicesConfigParam,
				new XmlNode("data"))
		{
		}

		/// <summary>
		/// The name of the stored devices parameter.
		/// </summary>
		public const string ParamName = "plugin.mobile.android.Devices";
	}
}
