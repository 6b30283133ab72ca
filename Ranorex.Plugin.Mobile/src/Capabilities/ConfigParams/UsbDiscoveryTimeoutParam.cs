using System;
using Ranorex.Common.Types;
using Ranorex.Core;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Repository;

namespace Ranorex.Plugin.Mobile.Capabilities.ConfigParams
{
	sealed internal class UsbDiscoveryTimeoutParam : CustomConfigurationParam
	{
		public UsbDiscoveryTimeoutParam()
			: base(UsbDiscoveryTimeoutParam.ParamName,
			MobileResources.UsbDiscoveryTimeout, "Mobile",
		        MobileResources.DescUsbDiscoveryTimeout,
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
		/// The name of the USB discovery timeout parameter.
		/// </summary>
		public const string ParamName = "plugin.mobile.usbdiscoverytimeout";
		/// <summary>
		/// The default value of the USB discovery timeout, set to 120 seconds.
		/// </summary>
		public readonly static Duration ParamDefaultValue = new Duration(TimeSpan.FromSeconds(120));
	}
}
