using System;
using Ranorex.Common.Types;
using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Repository;

namespace Ranorex.Plugin.Mobile.Capabilities.ConfigParams
{
	public class GeneralToolTimeoutParam : CustomConfigurationParam
	{
		public GeneralToolTimeoutParam()
			: base(GeneralToolTimeoutParam.ParamName,
					MobileResources.GeneralToolTimeout, "Mobile",
					MobileResources.DescGeneralToolTimeout,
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
		/// The name of the general tool timeout parameter.
		/// </summary>
		public const string ParamName = "plugin.mobile.generaltooltimeout";
		/// <summary>
		/// The default value of the general tool timeout, set to 60 seconds.
		/// </summary>
		public readonly static Duration ParamDefaultValue = new Duration(TimeSpan.FromSeconds(60));
	}
}
