using Ranorex.Common.Types;
using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Repository;

namespace Ranorex.Plugin.Mobile.Capabilities.ConfigParams
{
	sealed internal class AutoReconnectAttemptsParam : CustomConfigurationParam
	{
		public AutoReconnectAttemptsParam()
			: base(AutoReconnectAttemptsParam.ParamName,
			MobileResources.AutoReconnectAttempts, "Mobile",
			MobileResources.DescMaxAutoReconnectAttempts,
			ParamDefaultValue, Opt.From<CheckValueHandler>(Validate), true) { }

		/// <summary>
		/// Validates the specified source.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <returns></returns>
		private static object Validate (object source)
		{
			try
			{
				int asInt = (int)source;
				return asInt >= 0 ? asInt : ParamDefaultValue;
			}
			catch { return ParamDefaultValue; }
		}

		/// <summary>
		/// The name of the auto reconnect attempts parameter.
		/// </summary>
		public const string ParamName = "plugin.mobile.AutoReconnectAttempts";
		/// <summary>
		/// The default number of auto reconnect attempts, set to 2.
		/// </summary>
		public const int ParamDefaultValue = 2;
	}
}
