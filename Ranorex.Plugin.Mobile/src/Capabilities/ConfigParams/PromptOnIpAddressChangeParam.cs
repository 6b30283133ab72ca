using Ranorex.Common.Types;
using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Repository;

namespace Ranorex.Plugin.Mobile.Capabilities.ConfigParams
{
	sealed internal class PromptOnIpAddressChangeParam : CustomConfigurationParam
	{
		public PromptOnIpAddressChangeParam()
			: base(PromptOnIpAddressChangeParam.ParamName,
			MobileResources.PromptOnIpAddressChange, "Mobile",
				MobileResources.DescAutoCheckForNewAddress,
				ParamDefaultValue,
				Opt<CheckValueHandler>.None,
				true)
		{
		}

		/// <summary>
		/// The name of the prompt on IP address change parameter.
		/// </summary>
		public const string ParamName = "plugin.mobile.android.PromptOnIpAddressChange";
		/// <summary>
		/// The default value of the prompt on IP address change, set to false.
		/// </summary>
		public const bool ParamDefaultValue = false;
	}
}
