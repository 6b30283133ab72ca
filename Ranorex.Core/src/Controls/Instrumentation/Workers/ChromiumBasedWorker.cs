/*
 * Performs Chromium-browser instrumentation through the registry: it registers the native message
 * host, adds the extension key that carries the update URL, and removes these again. Run picks one
 * of three paths from the constructor flags: message host only, install, or uninstall, where
 * uninstall is either plain or legacy. The legacy path also cleans policy lists under both
 * LocalMachine and CurrentUser. Subclasses supply every browser-specific key through the abstract
 * lookups and MsgHostKey, and the outcome is reported through published messages.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Microsoft.Win32;
using Ranorex.Core;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Messaging;
using Ranorex.Libs;
using NLog;
using System.Linq;

namespace Ranorex.Controls.Instrumentation.Workers
{
	/// <summary>
	/// Each operation runs once per registry view so that both the 32-bit and 64-bit views of a
	/// hive are kept in the same state.
	/// </summary>
	internal abstract class ChromiumBasedWorker : MessagePublisher, IWorker
	{
		/// <summary>
		/// The extension ID depends on the environment's beta flag and is fixed for the life of the
		/// process.
		/// </summary>
		internal static readonly string ChromeExtensionID = RanorexEnvironment.IsBeta ? "ifejahgfanchjhbdafkeohhemobgkdco" : "gloodibamhhfeodllcjhkdnlgcbihlcp";
		/// <summary>
		/// These IDs are only removed, and only by the legacy uninstall.
		/// </summary>
		internal static readonly string[] LegacyChromeExtensionIDs = new[] { "nmcnaajhcdnlfoooebjbjoinjhlppdpd" };
		internal const string MessageHostName = "com.ranorex.chrome_msghost";
		private readonly bool installMessageHostOnly;
		internal static readonly string UpdateUrlValueName = "update_url";
		/// <summary>
		/// An extension key counts as installed only when its update_url value equals this string
		/// exactly.
		/// </summary>
		internal static readonly string UpdateUrlValueValue = "https://clients2.google.com/service/update2/crx";
		internal const string ExtensionInstallForcelistRegistryKeyName = "ExtensionInstallForcelist";
		internal const string ExtensionInstallWhitelistRegistryKeyName = "ExtensionInstallWhitelist";
		internal const string NativeMessagingWhitelistRegistryKeyName = "NativeMessagingWhitelist";
		private static readonly Logger Logger = NLog.LogManager.GetCurrentClassLogger();
		/// <summary>
		/// Always overwritten by the constructor with the option value.
		/// </summary>
		private readonly bool activateAddon = true;
		private readonly bool isLegacyMode;

		/// <summary>
		/// Starts with an empty handler so raising it needs no null check.
		/// </summary>
		public event System.EventHandler<System.ComponentModel.ProgressChangedEventArgs> ProgressChanged = (a, b) => { };

		/// <summary>
		/// Returns null here; subclasses override it with the message host registry path.
		/// </summary>
		protected virtual string MsgHostKey
		{
			get;
		}

		protected ChromiumBasedWorker(ChromiumBasedOptions options, bool installMessageHostOnly)
		{
			this.activateAddon = options.ActivateAddon;
			this.installMessageHostOnly = installMessageHostOnly;
			this.isLegacyMode = options.IsLegacyMode;
		}

		protected abstract RegistryKey GetInstallKey(RegistryView view);
		protected abstract RegistryKey GetUninstallKey(RegistryView view);

		protected abstract RegistryKey GetExtensionBaseKey(RegistryHive hive, RegistryView view, bool writeAble = true);

		protected abstract RegistryKey GetPolicyBaseKey(RegistryHive hive, RegistryView view, bool writeAble = true);

		/// <summary>
		/// Both must hold: a per-user install key in at least one view and an uninstall entry in at
		/// least one view.
		/// </summary>
		public bool IsInstalled()
		{
			var installed = GetInstallKey(RegistryView.Registry32) != null
				 || GetInstallKey(RegistryView.Registry64) != null;
			var added = GetUninstallKey(RegistryView.Registry32) != null
				 || GetUninstallKey(RegistryView.Registry64) != null;

			return installed && added;
		}

		/// <summary>
		/// Always 100, because Run finishes all of its work in one synchronous call.
		/// </summary>
		public int Progress
		{
			get
			{
				return 100;
			}
		}
		public void Run()
		{
			if (installMessageHostOnly)
			{
				// Registers only the message host for both current-user views, whatever
				// activateAddon says; failures are logged by the utility class and skipped.
				GetAllHiveAndViewPermutations()
					 .ToList().ForEach(perm =>
					 {
						InstallMsgHost(perm.Item1, perm.Item2);
					 });

				return;
			}

			if (activateAddon)
			{
				try
				{
					// With shouldThrow the first failing view jumps to the catch, so if the 32-bit
					// write fails the 64-bit write is never tried and an error is published.
					Install(RegistryHive.CurrentUser, RegistryView.Registry32, shouldThrow: true);
					Install(RegistryHive.CurrentUser, RegistryView.Registry64, shouldThrow: true);
					PublishMessage(new Ranorex.Core.Messaging.Message(MessageTypes.Success, CoreResources.ChromeInstrumentationSuccessText));
				}
				catch (Exception ex)
				{
					PublishMessage(new Ranorex.Core.Messaging.Message(MessageTypes.Error, "Failed to write registry keys. " + ex.Message));
				}
			}
			else
			{
				// Legacy removal also clears LocalMachine and the policy lists; the plain path
				// only deletes current-user keys.
				if (isLegacyMode)
				{
					UninstallLegacy();
				}
				else
				{
					Uninstall();
				}

				// Success is published in every case, because both uninstall paths log and swallow
				// their errors.
				PublishMessage(new Ranorex.Core.Messaging.Message(MessageTypes.Success, CoreResources.ChromeInstrumentationUninstallSuccessText));
			}
		}

		internal bool IsExtensionInstalled()
		{
			// True as soon as either current-user view holds the extension key with the expected
			// update URL.
			return GetAllHiveAndViewPermutations().Any(perm => IsInstalledFor(perm.Item1, perm.Item2));
		}

		private bool IsInstalledFor(RegistryHive hive, RegistryView view)
		{
			// Opened read-only so the check never creates keys.
			var key = GetExtensionBaseKey(hive, view, false)?.OpenSubKey(ChromeExtensionID, false);
			return IsExtensionRegistryKeyPresent(key);
		}

		private IEnumerable<Tuple<RegistryHive, RegistryView>> GetAllHiveAndViewPermutations()
		{
			yield return Tuple.Create(RegistryHive.CurrentUser, RegistryView.Registry32);
			yield return Tuple.Create(RegistryHive.CurrentUser, RegistryView.Registry64);
		}

		private void Install(RegistryHive hive, RegistryView view, bool shouldThrow)
		{
			// Whatever happens here, the extension key is still written.
			InstallMsgHost(hive, view);

			try
			{
				InstallExtensionKey(hive, view);
			}
			catch (Exception ex)
			{
				Logger.Error(ex, $"Install an extension key failed for {hive} {view}");
				if (shouldThrow) throw;
			}
		}

		private void InstallMsgHost(RegistryHive hive, RegistryView view)
		{
			ChromiumBasedBrowserUtil.CreateOrUpdateMsgHostRegistryEntry(hive, view, MsgHostKey);
		}

		/// <summary>
		/// The writable base key creates the extension ID subkey when it is missing.
		/// </summary>
		private RegistryKey GetExtensionRegistryKey(RegistryHive hive, RegistryView view)
		{
			return GetExtensionBaseKey(hive, view, true)?.CreateSubKey(ChromeExtensionID);
		}

		private void InstallExtensionKey(RegistryHive hive, RegistryView view)
		{
			RegistryKey extensionKey = GetExtensionRegistryKey(hive, view);
			// An existing key whose update_url already matches is left untouched; otherwise the
			// value is set or overwritten.
			if (!IsExtensionRegistryKeyPresent(extensionKey))
			{
				CreateExtensionRegistryKey(extensionKey);
			}
		}

		private bool IsExtensionRegistryKeyPresent(RegistryKey extensionKey)
		{
			// A null key or a non-string value gives false.
			return (extensionKey?.GetValue(UpdateUrlValueName) as string) == UpdateUrlValueValue;
		}

		private void CreateExtensionRegistryKey(RegistryKey extensionKey)
		{
			extensionKey.SetValue(UpdateUrlValueName, UpdateUrlValueValue);
			extensionKey.Flush();
		}

		private void UninstallLegacy()
		{
			UninstallLegacy(RegistryHive.LocalMachine, RegistryView.Registry32);
			UninstallLegacy(RegistryHive.LocalMachine, RegistryView.Registry64);
			UninstallLegacy(RegistryHive.CurrentUser, RegistryView.Registry32);
			UninstallLegacy(RegistryHive.CurrentUser, RegistryView.Registry64);
		}

		private void UninstallLegacy(RegistryHive hive, RegistryView view)
		{
			// Done before the try so policy cleanup still runs when the message host deletion
			// fails.
			ChromiumBasedBrowserUtil.DeleteMsgHostRegistryEntry(hive, view, MsgHostKey);
			try
			{
				foreach (string id in LegacyChromeExtensionIDs)
				{
					// Force-list entries are stored as "id;url", while the allow list stores the
					// bare ID.
					DeleteValuesFromKey(GetExtensionInstallForcelistKey(hive, view), $"{id};{UpdateUrlValueValue}");
					DeleteValuesFromKey(GetExtensionWhitelistKey(hive, view), id);
				}
				// Runs after all values are deleted; each helper reopens the policy key, so the
				// emptiness test sees the current state.
				DeletePolicyKeyIfEmpty(GetExtensionInstallForcelistKey(hive, view), ExtensionInstallForcelistRegistryKeyName, GetPolicyBaseKey(hive, view));
				DeletePolicyKeyIfEmpty(GetExtensionWhitelistKey(hive, view), ExtensionInstallWhitelistRegistryKeyName, GetPolicyBaseKey(hive, view));
				DeleteValuesFromKey(GetNativeMessagingWhitelistKey(hive, view), MessageHostName);
				DeletePolicyKeyIfEmpty(GetNativeMessagingWhitelistKey(hive, view), NativeMessagingWhitelistRegistryKeyName, GetPolicyBaseKey(hive, view));
			}
			catch (Exception ex)
			{
				Logger.Error(ex, $"Uninstall all policy keys failed for {hive} {view}");
			}
		}

		private RegistryKey GetExtensionInstallForcelistKey(RegistryHive hive, RegistryView view)
		{
			return GetPolicyBaseKey(hive, view).CreateSubKey(ExtensionInstallForcelistRegistryKeyName);
		}

		private RegistryKey GetExtensionWhitelistKey(RegistryHive hive, RegistryView view)
		{
			return GetPolicyBaseKey(hive, view).CreateSubKey(ExtensionInstallWhitelistRegistryKeyName);
		}

		private RegistryKey GetNativeMessagingWhitelistKey(RegistryHive hive, RegistryView view)
		{
			return GetPolicyBaseKey(hive, view).CreateSubKey(NativeMessagingWhitelistRegistryKeyName);
		}

		/// <summary>
		/// Stops after the first value whose data matches, so any further value with the same data
		/// stays.
		/// </summary>
		private void DeleteValuesFromKey(RegistryKey policyKey, string valueToDelete)
		{
			foreach (var name in policyKey.GetValueNames())
			{
				var value = policyKey.GetValue(name);
				if ((value as string) == valueToDelete)
				{
					policyKey.DeleteValue(name);
					return;
				}
			}
		}

		private void DeletePolicyKeyIfEmpty(RegistryKey policyKey, string policyKeyName, RegistryKey policyBaseKey)
		{
			// The key is deleted only when it holds no subkeys and no values; a failed delete is
			// logged and skipped.
			if (policyKey.SubKeyCount == 0 && policyKey.ValueCount == 0)
			{
				try
				{
					policyBaseKey.DeleteSubKey(policyKeyName);
				}
				catch (Exception ex)
				{
					Logger.Error(ex, $"Removing policy key '{policyKeyName}' failed.");
				}
			}
		}

		private void Uninstall()
		{
			Uninstall(RegistryHive.CurrentUser, RegistryView.Registry32);
			Uninstall(RegistryHive.CurrentUser, RegistryView.Registry64);
		}

		private void Uninstall(RegistryHive hive, RegistryView view)
		{
			ChromiumBasedBrowserUtil.DeleteMsgHostRegistryEntry(hive, view, MsgHostKey);

			try
			{
				// The writable base key creates the path up to "Extensions" if missing;
				// DeleteSubKeyTree then throws when the ID key is absent, and that is logged.
				GetExtensionBaseKey(hive, view).DeleteSubKeyTree(ChromeExtensionID);
			}
			catch (Exception ex)
			{
				Logger.Error(ex, $"Uninstall an extension key failed for {hive} {view}");
			}
		}
	}
}
