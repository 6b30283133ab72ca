/*
 * Writes per-user registry settings for the running process and undoes them later.
 * RegisterIE11Context stores Ie11Version under the process executable name in the IeKey key and
 * sets the .rxlog content type to text/html, remembering any earlier value. UnregisterIE11Context
 * deletes that name value and restores or removes the content type. Every registry error is logged
 * and swallowed.
 */
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics;
using Microsoft.Win32;
using NLog;
using System;

namespace Ranorex.Controls
{
	internal static class Ie11VersionContext
	{
		const string IeKey = @"Software\Microsoft\Internet Explorer\Main\FeatureControl\FEATURE_BROWSER_EMULATION";
		const int	 Ie11Version = 11001;
		static string procName;

		const string ReportExtKey = @"Software\Classes\.rxlog";
		const string ContentTypeValueName = "Content Type";
		const string HtmlContentType = "text/html";

		static readonly Logger logger = LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Set by RegisterReportContentType and read by UnregisterReportContentType, so
		/// registration must happen first for the earlier value to be restored.
		/// </summary>
		static bool reportContentTypeExisted = false;
		static object previousReportContentType = null;

		internal static void RegisterIE11Context() {
			try {
				// procName is kept so that unregistering later deletes the same value name.
				procName = Process.GetCurrentProcess().ProcessName + ".exe";
				Registry.SetValue("HKEY_CURRENT_USER\\" + IeKey, procName,
					Ie11Version);
			} catch (Exception e) {
				logger.Error(e);
			}

			RegisterReportContentType();
		}

		internal static void UnregisterIE11Context() {
			try {
				using (RegistryKey keys = Registry.CurrentUser.OpenSubKey(IeKey, true)) {
					keys.DeleteValue(procName);
				}
			}
			catch (Exception e) { logger.Error(e); }

			UnregisterReportContentType();
		}

		private static void RegisterReportContentType() {
			try {
				using (var key = Registry.CurrentUser.CreateSubKey(ReportExtKey)) {
					previousReportContentType = key.GetValue(ContentTypeValueName);
					reportContentTypeExisted = previousReportContentType != null;
					key.SetValue(ContentTypeValueName, HtmlContentType, RegistryValueKind.String);
				}
			} catch (Exception e) {
				logger.Error(e);
			}
		}

		private static void UnregisterReportContentType() {
			try {
				using (var key = Registry.CurrentUser.OpenSubKey(ReportExtKey, true)) {
					if (key == null)
						return;

					if (reportContentTypeExisted) {
						key.SetValue(ContentTypeValueName, previousReportContentType, RegistryValueKind.String);
					} else {
						// No earlier content type existed, so the value is removed; a missing
						// value does not raise an error.
						key.DeleteValue(ContentTypeValueName, throwOnMissingValue: false);
					}
				}
			} catch (Exception e) {
				logger.Error(e);
			}
		}
	}
}
