using Ranorex.Common.Types;
using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Repository;

namespace Ranorex.Plugin.Mobile.Capabilities.ConfigParams
{
	sealed internal class JrePathParam : CustomConfigurationParam
	{
		public JrePathParam()
			: base(JrePathParam.ParamName,
			MobileResources.JrePathName, "Mobile",
				MobileResources.DescJreInstallationPath,
				ParamDefaultValue,
				Opt<CheckValueHandler>.None,
				true)
		{
		}

        /// <summary>
		/// The name of the Jre path parameter.
		/// </summary>
		public const string ParamName = "plugin.mobile.android.JavaRuntimePath";
		/// <summary>
		/// The default value of the Jre path.
		/// </summary>
		public const string ParamDefaultValue = "";
	}
}
