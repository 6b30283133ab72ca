/*
 * Registers the iOS instrumentation settings as a custom configuration parameter in the Mobile
 * category, passing a new XML node named data to the base.
 */
using Ranorex.Libs.Xml;
using static Ranorex.Core.Configuration;

namespace Ranorex.Plugin.Mobile.Capabilities.ConfigParams
{
	sealed internal class IosInstrumentationConfigParam : CustomConfigurationParam
	{
		/// <summary>
		/// The display name and the description come from the mobile resources; the key is the
		/// constant below.
		/// </summary>
		public IosInstrumentationConfigParam()
			: base(IosInstrumentationConfigParam.ParamName,
			MobileResources.IosInstrumentationConfig, "Mobile",
				MobileResources.DescIosInstrumentationConfig,
				new XmlNode("data"))
		{
		}

		/// <summary>
		/// The name of the iOS instrumentation settings parameter.
		/// </summary>
		public const string ParamName = "plugin.mobile.ios.instrumentation";
	}
}
