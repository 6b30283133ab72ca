/*
 * Supplies the IToolConfig values from MobilePluginConfig, read when an instance is created. The
 * setters change only that instance, not the plug-in configuration.
 */
using System;
using Ranorex.Core.Remoting;
using Ranorex.Plugin.Mobile.JalvaLor;

namespace Ranorex.Plugin.Mobile.Tools.Android
{
	/// <summary>
	/// Tool settings taken from the mobile plug-in's configuration.
	/// </summary>
	internal sealed class RanorexConfigToolConfig : IToolConfig
	{
		public int DiscoveryPort { get; set; } = MobilePluginConfig.DiscoveryPort;

		public TimeSpan DeployTimeout { get; set; } = MobilePluginConfig.DeployTimeout.TimeSpan;

		public TimeSpan InstrumentTimeout { get; set; } = MobilePluginConfig.InstrumentTimeout.TimeSpan;

		public TimeSpan GeneralTimeout { get; set; } = MobilePluginConfig.GeneralToolTimeout.TimeSpan;
	}
}
