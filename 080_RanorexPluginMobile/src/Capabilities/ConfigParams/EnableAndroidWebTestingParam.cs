using Ranorex.Core;
using Ranorex.Core.Configuration;
using Ranorex.Core.Designer.Configuration;
using Ranorex.Core.Settings;
using Ranorex.Core.Repository;
using Ranorex.Core.Module;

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
