using System;
using System.Threading.Tasks;
using Ranorex.Core.Remoting;

namespace Ranorex.Plugin.Mobile.JalvaLor
{
	/// <summary>
	/// Reads the device information of the connected devices once the plug-in has started, in the background.
	/// </summary>
	internal static class UpdateDeviceInfoTask
	{
		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

		public static Task Start()
		{
			return Task.Run(() =>
			{
				foreach (var device in MobilePlugin.DeviceService.Devices)
				{
					if (device.Status < ChannelState.DeviceConnected)
						continue;
					try
					{
						device.GetDeviceInfo();
					}
					catch (Exception e)
					{
						logger.Debug(e, "Reading the device information failed.");
					}
				}
			});
		}
	}
}
