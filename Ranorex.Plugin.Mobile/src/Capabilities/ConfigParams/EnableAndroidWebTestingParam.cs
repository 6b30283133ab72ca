using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Repository;

namespace Ranorex.Plugin.Mobile.Capabilities.ConfigParams
{
	sealed internal class EnableAndroidWebTestingParam : CustomConfigurationParam
	{
		public EnableAndroidWebTestingParam()
			: base(EnableAndroidWebTestingParam.ParamName,
			MobileResources.EnableAndroidWebTesting, "Mobile",
				MobileResources.DescEnableAndroidWebTesting,
				ParamDefaultValue)
		{
		}

		/// <summary>
		/// The name of the Android web testing parameter.
		/// </summary>
		public const string ParamName = "plugin.mobile.android.EnableAndroidWebTesting";
		/// <summary>
		/// The default value of the Android web testing, set to false.
		/// </summary>
		public const bool ParamDefaultValue = false;
	}
}
