using System;
using Microsoft.Win32;

namespace FensaVio
{
    /// <summary>
    /// Array of methods to read, write and delete registry keys on LocalMachine
    /// in the 32bit and 64bit registry views.
    /// </summary>
    public class RegistryHelper
    {
        private bool _ActivateRanorexOutput = true;
        /// <summary>
        /// Gets or sets whether Ranorex report output is written.
        /// </summary>
        /// <value>True if Ranorex report output is written.</value>
        public bool ActivateRanorexOutput { get { return this._ActivateRanorexOutput; } set { this._ActivateRanorexOutput = value; } }

        #region ManipulateSubKeys64Bit
        /// <summary>
        /// Deletes given subkey tree on Registry64Bit of LocalMachine
        /// </summary>
        /// <param name="subKeyTree">key, which will be deleted with all subkeys and values</param>
        /// <returns>True if the subkey tree was deleted</returns>
        public bool DeleteSubKeyTreeLocalMachine64(string subKeyTree)
        {
            // Starts false and only becomes true after DeleteSubKeyTree returns, but any failure
            // throws instead, so callers never actually receive false.
            bool returnValue = false;
            try
            {
                // Opening the 64-bit view explicitly keeps a 32-bit process from being redirected
                // to the WOW6432Node branch.
                using (RegistryKey registryKeyLM64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    // With throwOnMissingSubKey set to true a missing tree raises an exception,
                    // which surfaces as the ArgumentException below rather than a quiet success.
                    registryKeyLM64.DeleteSubKeyTree(subKeyTree, true);
                    returnValue = true;
                }
                if (this._ActivateRanorexOutput) { Ranorex.Report.Info(string.Format("Deleted {0} with all subfolders.", subKeyTree)); }
            }
            catch (Exception exception)
            {
                if (this._ActivateRanorexOutput) { Ranorex.Report.Warn(exception.Message); }
                // Every failure, including access denied and a missing key, is rethrown as
                // ArgumentException with the key path appended; the original exception type and
                // stack trace are not kept.
                throw new ArgumentException(exception.Message + " " + subKeyTree);
            }
            return returnValue;
        }

        /// <summary>
        /// Gets registry subkey with regKey and value as string from LocalMachine64
        /// </summary>
        /// <param name="subKey">Sub key, which needs to be read</param>
        /// <param name="regKey">Key, for which the value will be returned</param>
        /// <returns>Found value</returns>
        public string GetRegKeyLocalMachine64(string subKey, string regKey)
        {
            // Stays empty only on the success path if the value converts to an empty string; every
            // missing key or value ends up in the catch instead.
            string regValue = string.Empty;
            try
            {
                using (RegistryKey registryKeyLM64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    // OpenSubKey returns null for a missing subkey, and the GetValue call on it
                    // then fails and reaches the catch.
                    using (RegistryKey registrySubKey64 = registryKeyLM64.OpenSubKey(subKey))
                    {
                        // A missing value name makes GetValue return null, so ToString throws and
                        // the caller gets an ArgumentException rather than an empty string.
                        // Non-string kinds such as DWORD come back in their ToString form, for
                        // example "1".
                        regValue = registrySubKey64.GetValue(regKey).ToString();
                    }
                }
                if (this._ActivateRanorexOutput) { Ranorex.Report.Info(string.Format("Value of Registry key: {0}: {1}", subKey, regValue)); }
            }
            catch (Exception exception)
            {
                if (this._ActivateRanorexOutput) { Ranorex.Report.Warn(exception.Message); }
                // The message names only the subkey, not the value name that was asked for.
                throw new ArgumentException(exception.Message + " " + subKey);
            }
            return regValue;
        }

        /// <summary>
        /// Writes a string with given value into a registry key on LocalMachine64
        /// </summary>
        /// <param name="subKey">Sub key, where new value should be added</param>
        /// <param name="regKey">Key, for which the value will be set</param>
        /// <param name="regValue">New value which will be set</param>
        /// <returns>Returns written string</returns>
        public string WriteRegKeyStringLocalMachine64(string subKey, string regKey, string regValue)
        {
            try
            {
                using (RegistryKey registryKeyLM64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    // CreateSubKey creates any missing path levels and leaves an existing key
                    // untouched; its returned handle is not disposed here, and the key is opened
                    // again for writing on the next line.
                    registryKeyLM64.CreateSubKey(subKey);
                    // Passing true opens the key writable; without it SetValue would throw
                    // UnauthorizedAccessException.
                    using (RegistryKey registrySubKey64 = registryKeyLM64.OpenSubKey(subKey, true))
                    {
                        // An existing value with the same name is overwritten, and its kind is
                        // replaced by String.
                        registrySubKey64.SetValue(regKey, regValue, RegistryValueKind.String);
                    }
                }
                if (this._ActivateRanorexOutput) { Ranorex.Report.Info(string.Format("Set Registry key: {0}: {1}", subKey, regValue)); }
            }
            catch (Exception exception)
            {
                if (this._ActivateRanorexOutput) { Ranorex.Report.Warn(exception.Message); }
                throw new ArgumentException(exception.Message + " " + subKey);
            }
            // Returns the value that was passed in, not a read-back from the registry.
            return regValue;
        }

        /// <summary>
        /// Writes a Dword with given value into a registry key on LocalMachine64
        /// </summary>
        /// <param name="subKey">Sub key, where new value should be added</param>
        /// <param name="regKey">Key, for which the value will be set</param>
        /// <param name="regValue">New value which will be set</param>
        /// <returns>Returns written string</returns>
        public string WriteRegKeyDWordLocalMachine64(string subKey, string regKey, string regValue)
        {
            try
            {
                using (RegistryKey registryKeyLM64 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64))
                {
                    // Same create-then-reopen order as the string writer, so the key always exists
                    // before the write.
                    registryKeyLM64.CreateSubKey(subKey);
                    using (RegistryKey registrySubKey64 = registryKeyLM64.OpenSubKey(subKey, true))
                    {
                        // The value is passed as a string while the kind is DWord; whether the
                        // registry API accepts a string here, for example "1", is decided by
                        // SetValue, and any exception it raises reaches the catch below.
                        registrySubKey64.SetValue(regKey, regValue, RegistryValueKind.DWord);
                    }
                }
                if (this._ActivateRanorexOutput) { Ranorex.Report.Info(string.Format("Set Registry key: {0}: {1}", subKey, regValue)); }
            }
            catch (Exception exception)
            {
                if (this._ActivateRanorexOutput) { Ranorex.Report.Warn(exception.Message); }
                throw new ArgumentException(exception.Message + " " + subKey);
            }
            return regValue;
        }
        
        #endregion
        #region ManipulateSubKeys32Bit
        /// <summary>
        /// Deletes given value of a registry key on LocalMachine
        /// </summary>
        /// <param name="registryKey">key, which holds the value</param>
        /// <param name="value">name of the value, which will be deleted</param>
        /// <returns>True if the value was deleted</returns>
        public bool DeleteRegistryKeyLocalMachine32(string registryKey, string value)
        {
            // Like the 64-bit delete, false is never returned, because failures throw.
            bool returnValue = false;
            try
            {
                // The 32-bit view is opened explicitly, so a 64-bit process also reaches the
                // WOW6432Node branch. A missing key gives null, and
                // the call on it fails into the catch.
                using (RegistryKey registryKeyLM32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                using (RegistryKey registrySubKey32 = registryKeyLM32.OpenSubKey(registryKey, true))
                {
                    // throwOnMissingValue is true, so deleting a value name that does not exist is
                    // reported as an error, not ignored.
                    registrySubKey32.DeleteValue(value, true);
                    returnValue = true;
                }
                // The report text speaks of subfolders, but only the single named value is
                // deleted; the key and its subkeys remain.
                if (this._ActivateRanorexOutput) { Ranorex.Report.Info(string.Format("Deleted {0} with all subfolders.", registryKey)); }
            }
            catch (Exception exception)
            {
                if (this._ActivateRanorexOutput) { Ranorex.Report.Warn(exception.Message); }
                throw new ArgumentException(exception.Message + " " + registryKey);
            }
            return returnValue;
        }

        /// <summary>
        /// Gets registry subkey with regKey and value as string from LocalMachine32
        /// </summary>
        /// <param name="subKey">Sub key, which needs to be read</param>
        /// <param name="regKey">Key, for which the value will be returned</param>
        /// <returns>Found value</returns>
        public string GetRegKeyLocalMachine32(string subKey, string regKey)
        {
            string regValue = string.Empty;
            try
            {
                // The 32-bit view reads the WOW6432Node branch on 64-bit Windows, where 32-bit
                // installers write their keys.
                using (RegistryKey registryKeyLM32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    using (RegistryKey registrySubKey32 = registryKeyLM32.OpenSubKey(subKey))
                    {
                        // Same null rules as the 64-bit reader: a missing key or value throws and
                        // is rethrown as ArgumentException.
                        regValue = registrySubKey32.GetValue(regKey).ToString();
                    }
                }
                if (this._ActivateRanorexOutput) { Ranorex.Report.Info(string.Format("Value of Registry key: {0}: {1}", subKey, regValue)); }
            }
            catch (Exception exception)
            {
                if (this._ActivateRanorexOutput) { Ranorex.Report.Warn(exception.Message); }
                throw new ArgumentException(exception.Message + " " + subKey);
            }
            return regValue;
        }

        /// <summary>
        /// Writes a string with given value into a registry key on LocalMachine32
        /// </summary>
        /// <param name="subKey">Sub key, where new value should be added</param>
        /// <param name="regKey">Key, for which the value will be set</param>
        /// <param name="regValue">New value which will be set</param>
        /// <returns>Returns written string</returns>
        public string WriteRegKeyStringLocalMachine32(string subKey, string regKey, string regValue)
        {
            try
            {
                using (RegistryKey registryKeyLM32 = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32))
                {
                    // The key is created in the 32-bit view, so on 64-bit Windows it appears under
                    // WOW6432Node.
                    registryKeyLM32.CreateSubKey(subKey);
                    using (RegistryKey registrySubKey32 = registryKeyLM32.OpenSubKey(subKey, true))
                    {
                        registrySubKey32.SetValue(regKey, regValue, RegistryValueKind.String);
                    }
                }
                if (this._ActivateRanorexOutput) { Ranorex.Report.Info(string.Format("Set Registry key: {0}: {1}", subKey, regValue)); }
            }
            catch (Exception exception)
            {
                if (this._ActivateRanorexOutput) { Ranorex.Report.Warn(exception.Message); }
                throw new ArgumentException(exception.Message + " " + subKey);
            }
            return regValue;
        }
        #endregion
    }
}
