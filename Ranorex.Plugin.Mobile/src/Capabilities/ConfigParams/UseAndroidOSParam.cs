using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Repository;

namespace Ranorex.Plugin.Mobile.Capabilities.ConfigParams
{
	sealed internal class UseAndroidOSParam : CustomConfigurationParam
	{
		public UseAndroidOSParam()
			: base(UseAndroidOSParam.ParamName,
			MobileResources.UseAndroidOS, "Mobile",
				MobileResources.DescUseAndroidOS,
				ParamDefaultValue)
		{
		}

		/// <summary>
		/// The name of the use Android OS parameter.
		/// </summary>
		public const string ParamName = "plugin.mobile.android.UseAndroidOS";
		/// <summary>
		/// The default value of the use Android OS parameter, set to false.
		/// </summary>
		public const bool ParamDefaultValue = false;
	}
}
