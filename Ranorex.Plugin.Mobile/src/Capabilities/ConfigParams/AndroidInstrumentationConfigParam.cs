/*
 * Registers the Android instrumentation settings as a custom configuration parameter in the Mobile
 * category, passing a new XML node named data to the base.
 */
using Ranorex.Libs.Xml;
using static Ranorex.Core.Configuration;

namespace Ranorex.Plugin.Mobile.Capabilities.ConfigParams
{
	sealed internal class AndroidInstrumentationConfigParam : CustomConfigurationParam
	{
		/// <summary>
		/// The display name and the description come from the mobile resources; the key is the
		/// constant below.
		/// </summary>
		public AndroidInstrumentationConfigParam()
			: base(AndroidInstrumentationConfigParam.ParamName,
			MobileResources.AndroidInstrumentationConfig, "Mobile",
				MobileResources.DescAndroidInstrumentationConfig,
				new XmlNode("data"))
		{
		}

		/// <summary>
		/// The name of the Android instrumentation settings parameter.
		/// </summary>
		public const string ParamName = "plugin.mobile.android.instrumentation";
	}
}
