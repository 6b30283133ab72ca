using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Repository;

namespace Ranorex.Plugin.Mobile.Capabilities.ConfigParams
{
	sealed internal class AutoCheckForNewAddressParam : CustomConfigurationParam
	{
		public AutoCheckForNewAddressParam()
			: base(AutoCheckForNewAddressParam.ParamName,
			MobileResources.AutoCheckNewAddress, "Mobile",
				MobileResources.DescAutoCheckForNewAddress,
				ParamDefaultValue)
		{
		}

		/// <summary>
		/// The name of the auto check for a changed address parameter.
		/// </summary>
		public const string ParamName = "ranorex.mobile.AutoCheckChangedAddress";
		/// <summary>
		/// The default value of the auto check for a changed address, set to true.
		/// </summary>
		public const bool ParamDefaultValue = true;
	}
}
