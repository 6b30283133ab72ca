using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Core.Configuration;
using Ranorex.Core.Designer.Configuration;
using Ranorex.Core.Settings;
using Ranorex.Core.Repository;
using Ranorex.Core.Module;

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
