/*
 * Produces a tracing screenshot for a report or repository item whose path contains "mobileapp".
 * The path is searched for a quoted devicename value, then a title value, to pick one endpoint.
 * When none is picked, screenshots of every app-connected endpoint are combined, and the out flag
 * reports that case to the caller. Device lookup errors are logged and fall back to combining.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using NLog;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;

namespace Ranorex.Core.Remoting
{
	internal static class MobileScreenshotHelper
	{
		private static readonly Font deviceNameFont = new Font("Segoe UI", 20);
		private static readonly Brush deviceBackgroundBrush = new SolidBrush(Color.FromArgb(238, 238, 238));
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();

		public static bool IsMobilePath(ReportItem item)
		{
			return ToMobilePath(item) != null;
		}

		public static bool IsMobilePath(RepoItemInfo item)
		{
			return ToMobilePath(item) != null;
		}

		public static Bitmap GetMobileScreenshot(ReportItem item, out bool screenshotFromAllDevicesCaptured)
		{
			return GetMobileScreenshot(ToMobilePath(item), out screenshotFromAllDevicesCaptured);
		}

		public static Bitmap GetMobileScreenshot(RepoItemInfo item, out bool screenshotFromAllDevicesCaptured)
		{
			return GetMobileScreenshot(ToMobilePath(item), out screenshotFromAllDevicesCaptured);
		}

		private static string ToMobilePath(ReportItem item)
		{
			string rxPath = null;
			// A null item or missing meta infos makes the item count as non-mobile.
			if (item == null || item.MetaInfos == null) { return null; }
			item.MetaInfos.TryGetValue("path", out rxPath);

			return ToMobilePath(rxPath);
		}
		private static string ToMobilePath(RepoItemInfo info)
		{
			return ToMobilePath(info != null ? info.AbsolutePath.ToString() : null);
		}
		private static string ToMobilePath(string rxPath) {
			if (rxPath == null || !rxPath.Contains("mobileapp")) {
				return null;
			}
			return rxPath;
		}

		private static Bitmap GetMobileScreenshot(string rxPath, out bool screenshotFromAllDevicesCaptured)
		{
			screenshotFromAllDevicesCaptured = false;
			IRemoteEndpoint endpiont = FindDevice(rxPath);
			if (endpiont != null)
			{
				return endpiont.GetScreenshot();
			}

			// Set before combining, so it stays true even when combining fails and null is
			// returned.
			screenshotFromAllDevicesCaptured = true;
			return GetScreenshotFromAllDevices();
		}

		private static Bitmap GetScreenshotFromAllDevices()
		{
			List<Tuple<Bitmap, string>> screenshots = RemoteServiceLocator.Service.AllKnownEndpoints
				.Where(d => d.Status == ChannelState.AppConnected)
				.Select(d => Tuple.Create(d.GetScreenshot(), d.RemoteInfo.DisplayName))
				.ToList();
			Bitmap result = null;
			try
			{
				return Imaging.CombineScreenshots(screenshots);
			}
			catch (Exception e)
			{
				logger.Warn(e, "Failed to create tracing screenshot for multiple devices.");
			}
			finally
			{
				Imaging.BitmapMemoryPressure.Add(result);
			}

			return result;
		}

		private static IRemoteEndpoint FindDevice(string path)
		{
			try
			{
				if (path == null) return null;

				// A device name wins over a title; a title is used only when no devicename value
				// is present.
				string deviceNameFromPath = ParseProperty(path, "devicename");
				if (deviceNameFromPath != null)
				{
					return RemoteServiceLocator.Service.GetByDisplayName(deviceNameFromPath);
				}

				string appName = ParseProperty(path, "title");
				if (appName != null)
				{
					var deviceList = RemoteServiceLocator.Service.AllKnownEndpoints
					.Where(ep => ep.RunningApp != null && ep.RunningApp.PlatformName == appName);
					// If two endpoints run an app with that PlatformName, null is returned and the
					// caller combines all devices.
					return deviceList.Count() == 1 ? deviceList.First() : null;
				}

				return null;
			}
			catch (Exception e)
			{
				logger.Warn(e, "Failed to find device from path hint.");
				return null;
			}
		}

		private static string ParseProperty(string path, string property)
		{
			// Matching is case-sensitive and takes the first occurrence of the key followed by
			// "=".
			int offset = path.IndexOf(property + "=");
			return offset < 0 ? null : GetSubString('\'', offset, path);
		}

		private static string GetSubString(char enclosingChar, int from, string path)
		{
			// A missing quote makes IndexOf return -1, so startIndex becomes 0 and fails the check
			// below. For "devicename='A1'" from 0: startIndex is 12, endIndex 14, giving "A1".
			int startIndex = path.IndexOf(enclosingChar, from) + 1;
			int endIndex = path.IndexOf(enclosingChar, startIndex);

			if ((startIndex > 0) && (endIndex > 0) && (endIndex > startIndex))
			{
				return path.Substring(startIndex, endIndex - startIndex);
			}
			return null;
		}
	}
}
