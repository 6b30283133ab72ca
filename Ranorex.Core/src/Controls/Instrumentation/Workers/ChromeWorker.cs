/*
 * Supplies the Chrome-specific registry locations that the shared Chromium worker uses to detect
 * the browser and to install and remove its instrumentation. The base class calls these members
 * for each hive and view it handles. Read-only lookups return null when a key is missing, while
 * writable lookups create any missing levels under an existing parent.
 */
using Microsoft.Win32;

using Ranorex.Core.Instrumentation;

namespace Ranorex.Controls.Instrumentation.Workers
{
	internal class ChromeWorker : ChromiumBasedWorker
	{
		public ChromeWorker(ChromeOptions options, bool installMessageHostOnly = false) : base(options, installMessageHostOnly)
		{
		}

		protected override string MsgHostKey
		{
			get
			{
				// Relative to the hive root; the utility class opens the base key for each hive
				// and view and creates this path there.
				return @"SOFTWARE\Google\Chrome\NativeMessagingHosts\com.ranorex.chrome_msghost";
			}
		}

		protected override RegistryKey GetInstallKey(RegistryView view)
		{
			try
			{
				// A missing "Software" key makes OpenSubKey return null, so the next call throws
				// and the catch returns null; a missing "Google" key yields null directly.
				return RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, view).OpenSubKey("Software").OpenSubKey("Google");
			}
			catch
			{
				return null;
			}
		}

		protected override RegistryKey GetUninstallKey(RegistryView view)
		{
			try
			{
				if (view == RegistryView.Registry32)
				{
					// With the 32-bit view the uninstall entry is looked up at the plain path.
					return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view).OpenSubKey("Software").OpenSubKey("Microsoft").OpenSubKey("Windows").OpenSubKey("CurrentVersion").OpenSubKey("Uninstall").OpenSubKey("Google Chrome");
				}

				// For any other view the lookup goes through "Wow6432Node" under that view.
				return RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view).OpenSubKey("Software").OpenSubKey("Wow6432Node").OpenSubKey("Microsoft").OpenSubKey("Windows").OpenSubKey("CurrentVersion").OpenSubKey("Uninstall").OpenSubKey("Google Chrome");
			}
			catch
			{
				return null;
			}
		}

		protected override RegistryKey GetExtensionBaseKey(RegistryHive hive, RegistryView view, bool writeAble = true)
		{
			RegistryKey key = RegistryKey.OpenBaseKey(hive, view);
			if (writeAble)
			{
				// Only "Software" has to exist; Google, Chrome and Extensions are created if
				// absent.
				return key.OpenSubKey("Software", true).CreateSubKey("Google").CreateSubKey("Chrome").CreateSubKey("Extensions");
			}
			else
			{
				// The null-conditional chain returns null at the first missing level, so a
				// read-only check never creates keys.
				return key
					.OpenSubKey("Software", false)
					?.OpenSubKey("Google", false)
					?.OpenSubKey("Chrome", false)
					?.OpenSubKey("Extensions", false);
			}
		}
		protected override RegistryKey GetPolicyBaseKey(RegistryHive hive, RegistryView view, bool writeAble = true)
		{
			RegistryKey key = RegistryKey.OpenBaseKey(hive, view);
			if (writeAble)
			{
				// "Software" is opened read-only because only keys under "Policies" are created;
				// if "Policies" is missing, CreateSubKey is called on null and throws.
				return key.OpenSubKey("Software").OpenSubKey("Policies", true).CreateSubKey("Google").CreateSubKey("Chrome");
			}
			else
			{
				return key
					.OpenSubKey("Software", false)
					?.OpenSubKey("Policies", false)
					?.OpenSubKey("Google", false)
					?.OpenSubKey("Chrome", false);
			}
		}
	}
}
