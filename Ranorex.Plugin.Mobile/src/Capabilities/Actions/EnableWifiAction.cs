/*
 * Describes the EnableWifi action, which takes an on/off flag and a duration and has no return
 * argument.
 */
using System.Collections.Generic;
using Ranorex.Core;

namespace Ranorex.Plugin.Mobile.Capabilities.Actions
{
	public class EnableWifiAction : ActionDescriptor
	{
		public static readonly string ActionName = "EnableWifi";
		/// <summary>
		/// false and -1 are bool and int literals, so each default boxes to the exact type declared
		/// beside it.
		/// </summary>
		public EnableWifiAction() : base(ActionName, MobileResources.DescEnableWifiAction, null,
			 new List<Argument>() {
				new Argument("enabled", typeof(bool), MobileResources.DescEnableWifiEnableArgument, false),
				new Argument("forMilliseconds", typeof(int), MobileResources.DescEnableWifiForMillisecondsArgument, -1)
			}
			)
		{
		}
	}
}
