using System;
using Ranorex.Common.Types;
using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Repository;

namespace Ranorex.Plugin.Mobile.Capabilities.ConfigParams
{
	sealed internal class InstrumentTimeoutParam : CustomConfigurationParam
	{
		public InstrumentTimeoutParam()
			: base(InstrumentTimeoutParam.ParamName,
					MobileResources.InstrumentTimeout, "Mobile",
					MobileResources.DescInstrumentTimeout,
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
		/// The name of the instrument timeout parameter.
		/// </summary>
		public const string ParamName = "plugin.mobile.instrumenttimeout";
		/// <summary>
		/// The default value of the instrument timeout, set to 600 seconds.
		/// </summary>
		public readonly static Duration ParamDefaultValue = new Duration(TimeSpan.FromSeconds(600));
	}
}
