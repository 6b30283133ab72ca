using System;
using Ranorex.Common.Types;
using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Repository;

namespace Ranorex.Plugin.Mobile.Capabilities.ConfigParams
{
	sealed internal class DiscoveryTimeoutParam : CustomConfigurationParam
	{
		public DiscoveryTimeoutParam()
			: base(DiscoveryTimeoutParam.ParamName,
			MobileResources.DiscoveryTimeout, "Mobile",
				MobileResources.DescDiscoveryTimeout,
				ParamDefaultValue, Validate)
		{
		}

		/// <summary>
		/// Validates the specified source.
		/// </summary>
		/// <param name="source">The source.</param>
		/// <returns></returns>
		private static object Validate (object source)
		{
			try
			{
				Duration asDuration = (Duration)source;
				return asDuration.Milliseconds >= 0 ? asDuration : ParamDefaultValue;
			}
			catch { return ParamDefaultValue; }
		}

		/// <summary>
		/// The name of the discovery timeout parameter.
		/// </summary>
		public const string ParamName = "plugin.mobile.DiscoveryTimeout";
		/// <summary>
		/// The default value of the discovery timeout, set to 60 seconds.
		/// </summary>
		public readonly static Duration ParamDefaultValue = new Duration(TimeSpan.FromSeconds(60));
	}
}
