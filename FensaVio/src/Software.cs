/*
 * Builds a DeviceInformation record by reading product versions from the LocalMachine registry and
 * from the product versions of executable files. It reads the .NET Framework release from the
 * registry and gets operating system details from WMI. Most readers catch their failures and
 * return an empty string, so one missing product leaves its field empty instead of stopping the
 * whole collection. Hardware details come from a separate Hardware object.
 */
using System;
using System.IO;
using System.Management;
using System.Net;
using Microsoft.Win32;

namespace FensaVio
{
    /// <summary>
    /// Array of methods to read versions of installed software and
    /// information about the device and its operating system.
    /// </summary>
    public class Software
    {
        private bool _ActivateRanorexOutput = true;
        /// <summary>
        /// Registry access goes through this helper; its report flag stays at its default whatever
        /// this class's flag is set to.
        /// </summary>
        private RegistryHelper _RegistryHelper = new RegistryHelper();
        /// <summary>
        /// Gets or sets whether Ranorex report output is written.
        /// </summary>
        /// <value>True if Ranorex report output is written.</value>
        public bool ActivateRanorexOutput { get { return this._ActivateRanorexOutput; } set { this._ActivateRanorexOutput = value; } }

        #region GetAutomationInformation
        /// <summary>
        /// Gets the device information.
        /// </summary>
        /// <returns></returns>
        public DeviceInformation GetDeviceInformation()
        {
            Hardware buffer = new Hardware();
            DeviceInformation information = new DeviceInformation();
            // Dns.GetHostName returns the local computer's host name and needs no network lookup.
            information.DeviceName = Dns.GetHostName();
            information.DotNetVersion = GetDotNetFromRegistry();
            information.GCoreVersion = GetGngVersion();
            information.GSCVersion = GetGscVersion();
            information.GSimVersion = GetGSimVersion();
            information.GeViSoftVersion = GetGeViVersion();
            // The legend is stored on the object so it is serialized with the record, as the
            // LegendDeviceInformation array.
            information.Legend = information.GetLegend();
            // OSInformation and HardwareInformation are still null on a new DeviceInformation, so
            // both helpers get null and must create their own objects.
            information.OSInformation = GetOsInformation(information.OSInformation);
            information.HardwareInformation = buffer.GetHardwareInformation(information.HardwareInformation);
            return information;
        }

        /// <summary>
        /// Gets the gng version.
        /// </summary>
        /// <returns></returns>
        public string GetGngVersion()
        {
            string returnValue = string.Empty;
            try
            {
                // Read from the 64-bit registry view. The helper throws an ArgumentException when
                // the key or value is missing, and the catch below handles it.
                returnValue = this._RegistryHelper.GetRegKeyLocalMachine64(@"SOFTWARE\Alvezo\Gng\ZenleRix", "Version");
                if (this._ActivateRanorexOutput) { Ranorex.Report.Info(string.Format("GNGVersion: {0}", returnValue)); }
            }
            catch (Exception)
            {
                // This warning is written even when ActivateRanorexOutput is false; the method
                // then returns an empty string.
                Ranorex.Report.Warn("Could not read GCore version");
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the GSC version.
        /// </summary>
        /// <returns></returns>
        public string GetGscVersion()
        {
            string returnValue = string.Empty;
            try
            {
                // Unlike the GCore value, this one is read from the 32-bit view, so a 64-bit
                // process reads it from the WOW6432Node branch.
                returnValue = this._RegistryHelper.GetRegKeyLocalMachine32(@"SOFTWARE\Alvezo\GeviScope", "ProductVersion");
                if (this._ActivateRanorexOutput) { Ranorex.Report.Info(string.Format("GNGVersion: {0}", returnValue)); }
            }
            catch (Exception)
            {
                Ranorex.Report.Warn("Could not read GSC version");
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the g sim version.
        /// </summary>
        /// <returns></returns>
        public string GetGSimVersion()
        {
            string returnValue = string.Empty;
            try
            {
                // If the gsimpath variable is not set, it adds nothing to the string, and the path
                // is checked relative to the root of the current drive.
                if (File.Exists(Environment.GetEnvironmentVariable("gsimpath") + "\\GeViSoftProxy\\GSIM.GeViSoftProxy.exe"))
                {
                    returnValue = System.Diagnostics.FileVersionInfo.GetVersionInfo(Environment.GetEnvironmentVariable("gsimpath") + "\\GeViSoftProxy\\GSIM.GeViSoftProxy.exe").ProductVersion.ToString();
                }
            }
            catch
            {
                // Any failure while reading the version info gives an empty string, and no warning
                // is written.
                returnValue = "";
            }
            return returnValue;
        }
        
        /// <summary>
        /// Gets the ge vi version.
        /// </summary>
        /// <returns></returns>
        public string GetGeViVersion()
        {
            string returnValue = string.Empty;
            try
            {
                // The product version is only read when the file exists; otherwise the result is
                // an empty string.
                if (File.Exists(@"C:\GeViSoft\GeViAdmin.exe"))
                {
                    returnValue = System.Diagnostics.FileVersionInfo.GetVersionInfo(@"C:\GeViSoft\GeViAdmin.exe").ProductVersion.ToString();
                }
            }
            catch
            {
                returnValue = "";
            }
            return returnValue;
        }

        /// <summary>
        /// Gets the dot net version.
        /// </summary>
        /// <returns></returns>
        public string GetDotNetFromRegistry()
        {
            string dotNETVersion = "";
            // Opened in the 32-bit view. A missing key leaves ndpKey null, and that case is
            // handled below.
            using (RegistryKey ndpKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry32).OpenSubKey(@"SOFTWARE\Microsoft\NET Framework Setup\NDP\v4\Full\"))
            {
                if (ndpKey != null && ndpKey.GetValue("Release") != null)
                {
                    // The cast expects Release to be stored as a DWORD.
                    dotNETVersion = CheckForDotNetVersion((int)ndpKey.GetValue("Release"));
                }
                else
                {
                    dotNETVersion = @"Older than 4.5";
                }
            }
            return dotNETVersion;
        }

        /// <summary>
        /// Checks the for dot net version.
        /// </summary>
        /// <param name="releaseKey">The release key.</param>
        /// <returns></returns>
        private String CheckForDotNetVersion(int releaseKey)
        {
            // The thresholds are checked from highest to lowest, and the first match wins. For
            // example, 460000 fails the first three checks and returns "4.6.2 or later".
            if (releaseKey >= 461808)
            {
                return "4.7.2 or later";
            }
            if (releaseKey >= 461308)
            {
                return "4.7.1 or later";
            }
            if (releaseKey >= 460798)
            {
                return "4.7 or later";
            }
            if (releaseKey >= 394802)
            {
                return "4.6.2 or later";
            }
            if (releaseKey >= 394254)
            {
                return "4.6.1 or later";
            }
            if (releaseKey >= 393295)
            {
                return "4.6 or later";
            }
            if ((releaseKey >= 379893))
            {
                return "4.5.2 or later";
            }
            if ((releaseKey >= 378675))
            {
                return "4.5.1 or later";
            }
            if ((releaseKey >= 378389))
            {
                // Values from 378389 up to 379892 end here; anything lower falls through to the
                // message below.
                return "4.5 or later";
            }
            // This code should never execute. A non-null release key should mean
            // that 4.5 or later is installed.
            return "No 4.5 or later version detected";
        }

        /// <summary>
        /// Gets the os information.
        /// </summary>
        /// <param name="information">The information.</param>
        /// <returns></returns>
        public OSInformation GetOsInformation(OSInformation information)
        {
            // Callers may pass null, as GetDeviceInformation does, or an existing object whose
            // fields are then overwritten.
            if (information == null)
            {
                information = new OSInformation();
            }
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher("SELECT * FROM Win32_OperatingSystem"))
            {
                // If the query returns several objects, the last one wins; if it returns none, the
                // fields keep their earlier values.
                foreach (ManagementObject queryObj in searcher.Get())
                {
                    information.OSName = string.Format("OS Name='{0}'", queryObj["Name"]);
                    information.OSServicePack = string.Format("OS service pack='{0}", queryObj["CSDVersion"]);
                    information.OSArchitecture = string.Format("OS architecture='{0}", queryObj["OSArchitecture"]);
                    information.OSVersion = string.Format("OS version='{0}' ", queryObj["Version"]);
                }
            }
            // The legend is refreshed on every call, so an object that is passed in also gets it.
            information.Legend = information.GetLegend();
            return information;
        }
        #endregion

    }
}
