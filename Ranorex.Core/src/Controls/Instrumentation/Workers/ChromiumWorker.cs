/*
 * Supplies the registry locations that the shared ChromiumBasedWorker logic reads and writes for
 * this browser. These are the native messaging host key, the extension and policy keys, and the
 * per-user key checked on install and uninstall. The base class decides when each location is
 * used; these overrides only resolve keys for a given hive and view.
 */
using Microsoft.Win32;
using Ranorex.Core.Instrumentation;
using Ranorex.Core.Utils.Domain;

namespace Ranorex.Controls.Instrumentation.Workers
{
    internal class ChromiumWorker : ChromiumBasedWorker
    {
        public ChromiumWorker(ChromiumOptions options, bool installMessageHostOnly = false)
            : base(options, installMessageHostOnly)
        {
        }

        protected override string MsgHostKey
        {
            get
            {
                return @"SOFTWARE\Chromium\NativeMessagingHosts\com.ranorex.chrome_msghost";
            }
        }

        /// <summary>
        /// With writeAble set, missing subkeys below Software are created. Otherwise each step is
        /// opened read-only, and a missing step yields null instead of an exception.
        /// </summary>
        protected override RegistryKey GetExtensionBaseKey(RegistryHive hive, RegistryView view, bool writeAble = true)
        {
            var subkey = RegistryKey.OpenBaseKey(hive, view);
            if (writeAble)
            {
                return subkey.OpenSubKey("Software", true).CreateSubKey("Google").CreateSubKey("Chrome").CreateSubKey("Extensions");
            }
            else
            {
                return subkey.OpenSubKey("Software", false)?.OpenSubKey("Google", false)?.OpenSubKey("Chrome", false)?.OpenSubKey("Extensions", false);
            }
        }

        protected override RegistryKey GetPolicyBaseKey(RegistryHive hive, RegistryView view, bool writeAble = true)
        {
            var subkey = RegistryKey.OpenBaseKey(hive, view);
            if (writeAble)
            {
                // Software is opened read-only; only Policies is opened with write access so that
                // the Chromium subkey can be created under it.
                return subkey.OpenSubKey("Software").OpenSubKey("Policies", true).CreateSubKey("Chromium");
            }
            else
            {
                return subkey.OpenSubKey("Software", false)?.OpenSubKey("Policies", false)?.OpenSubKey("Chromium", false);
            }
        }

        protected override RegistryKey GetInstallKey(RegistryView view)
        {
            try
            {
                // Any failure while opening, such as a missing Software key, is swallowed and
                // returned as null. A missing Chromium subkey also gives null.
                return RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, view).OpenSubKey("Software").OpenSubKey("Chromium");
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
                // Resolves the same per-user key as GetInstallKey and follows the same
                // null-on-failure rule.
                return RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, view).OpenSubKey("Software").OpenSubKey("Chromium");
            }
            catch
            {
                return null;
            }
        }
    }
}
