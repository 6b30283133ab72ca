/*
 * Reports the host's Windows name, version and bitness, and the bitness of the current or another
 * process. The version comes from the product version of kernel32.dll, read once during static
 * initialization, and falls back to Environment.OSVersion when that read fails. GetOSVersionString
 * maps major and minor version, plus product type and build for 10.0, to a name. When nothing
 * matches it asks WMI for the caption and service pack, and as a last resort uses
 * OperatingSystem.ToString. The service pack and architecture suffix are then appended.
 */
using System.Linq;
using System.Management;
using Ranorex.Core.WinApi;
using NLog;

namespace Ranorex.Core
{
    using System;
    using System.Diagnostics;
    using System.IO;

    internal static class HostMachineInformation
    {
        /// <summary>
        /// Static initializers run in textual order, so the logger must stay above realOSVersion,
        /// whose initializer logs on failure.
        /// </summary>
        private static readonly Logger logger = LoggerFactory.Get();

        /// <summary>
        /// Must precede the two properties below, whose initializers call GetRealOSVersion and
        /// would otherwise only see the fallback.
        /// </summary>
        private static readonly System.Version realOSVersion = TryGetRealOSVersion();

        public static readonly string Bit32Identifier = "32bit";
        public static readonly string Bit64Identifier = "64bit";
        /// <summary>
        /// Version(6, 2) leaves the build unset, so any 6.2.x or later passes: 6.2.9200 yields
        /// true, 6.1.7601 yields false.
        /// </summary>
        public static bool IsWin8OrLater { get; } = (GetRealOSVersion() >= new Version(6, 2));
        /// <summary>
        /// A plain 10.0 with an older build, such as 10.0.10586, yields false.
        /// </summary>
        public static bool IsWin10AnniversaryUpdateOrLater { get; } = (GetRealOSVersion() >= new Version(10, 0, 14393));

        public static System.Version GetRealOSVersion()
        {
	        return realOSVersion ?? System.Environment.OSVersion.Version;
        }

        public static string GetOSVersionString()
        {
            System.OperatingSystem os = System.Environment.OSVersion;
            var osVersion = GetRealOSVersion();

            string osName = null;
            int major = osVersion.Major;
            int minor = osVersion.Minor;
            int build = osVersion.Build;
            var windowsProductType = Win32.GetWindowsProductType();
            if (major == 5)
            {
                if (minor == 0)
                {
                    osName = "Windows 2000";
                }
                else if (minor == 1)
                {
                    osName = "Windows XP";
                }
                else if (minor == 2)
                {
                    osName = "Windows Server 2003";
                }
            }
            else if (major == 6)
            {
                if (minor == 0)
                {
                    // Any product type other than WorkStation gets the server name for the same
                    // kernel version.
                    osName = (windowsProductType == Win32.WindowsProductType.WorkStation) ? "Windows Vista" : "Windows Server 2008";
                }
                else if (minor == 1)
                {
                    osName = (windowsProductType == Win32.WindowsProductType.WorkStation) ? "Windows 7" : "Windows Server 2008 R2";
                }
                else if (minor == 2)
                {
                    osName = (windowsProductType == Win32.WindowsProductType.WorkStation) ? "Windows 8" : "Windows Server 2012";
                }
                else if (minor == 3)
                {
                    osName = (windowsProductType == Win32.WindowsProductType.WorkStation) ? "Windows 8.1" : "Windows Server 2012 R2";
                }
            }
            else if (major == 10)
            {
                // Non-workstation 10.0 systems get no name here and fall through to the WMI
                // lookup.
                if ((minor == 0) && (windowsProductType == Win32.WindowsProductType.WorkStation))
                {
                    // Windows 11 keeps the Windows NT version 10.0 and is told apart by its build number.
                    osName = build < 22000 ? "Windows 10" : "Windows 11";
                }
            }

            // Taken from the runtime first; replaced by the WMI CSDVersion whenever WMI supplies
            // the name.
            string servicePack = os.ServicePack;

            if (osName == null)
            {
                if (GetOsInfoViaWmi(out string name, out string sp))
                {
                    osName = name;
                    servicePack = sp;
                }
            }

            if (osName == null)
            {
                // No service pack is appended in this branch.
                osName = os.ToString();
            }
            else if (!string.IsNullOrEmpty(servicePack))
            {
                osName = osName + " " + servicePack;
            }

            string osArch = GetOSArchitecture();
            // For example "Windows 7 Service Pack 1 64bit".
            return osName + " " + osArch;
        }

        public static bool Is64BitOS()
        {
            // Under WOW64 we are 32 bits on a 64 bit machine.
            // So we need to check this first.
            bool Is64BitWow64Guest = Win32.IsWow64Process();

            // Native 64 Bit - this is always false under WOW64
            bool Is64BitNative = IntPtr.Size == 8;

            // Either condition alone proves a 64-bit OS; a 32-bit process not under WOW64 can only
            // be on a 32-bit OS.
            return (Is64BitWow64Guest || Is64BitNative);
        }

        public static string GetOSArchitecture()
        {
            if (!Is64BitOS())
            {
                return Bit32Identifier;
            }
            return Bit64Identifier;
        }

        public static string GetProcessArchitecture()
        {
            // Reflects only this process's pointer size, not the OS.
            if (IntPtr.Size != 8)
            {
                return Bit32Identifier;
            }
            return Bit64Identifier;
        }

        public static string GetProcessArchitecture(int pid)
        {
            if (Is64BitOS())
            {
                // On a 64-bit OS, a WOW64 process is the 32-bit one; null means the check could
                // not be made for that pid.
                bool? is32bit = Win32.IsWow64Process(pid);
                if (is32bit != null)
                {
                    return is32bit.Value ? Bit32Identifier : Bit64Identifier;
                }
                return "Unknown";
            }
            // A 32-bit OS runs only 32-bit processes, so the pid is not examined.
            return Bit32Identifier;
        }

        public static bool IsWindowVersionNT5x()
        {
	        return GetRealOSVersion().Major == 5;
        }

        private static Version TryGetRealOSVersion()
        {
	        try
	        {
		        // Throws, and so returns null, if the file is missing or its product version
		        // string does not parse as a Version.
		        var kernel32DllVersion = new Version(FileVersionInfo.GetVersionInfo(System.IO.Path.Combine(Environment.SystemDirectory, "kernel32.dll")).ProductVersion);
		        return kernel32DllVersion;
	        }
	        catch (Exception ex)
	        {
		        logger.Error(() => "Failed to get kernel32.dll file version. " + ex);
		        return null;
	        }
		}

		private static bool GetOsInfoViaWmi(out string osName, out string servicePack)
        {
	        try
	        {
		        // Only the first returned instance is used.
		        using (var searcher = new ManagementObjectSearcher("SELECT Caption, CSDVersion FROM Win32_OperatingSystem"))
		        {
			        var versionManagementInfo = searcher.Get().OfType<ManagementObject>().FirstOrDefault();
					if (versionManagementInfo != null)
			        {
				        osName = versionManagementInfo.GetPropertyValue("Caption")?.ToString();
				        servicePack = versionManagementInfo.GetPropertyValue("CSDVersion")?.ToString();
						// Succeeds only when a caption was read; the service pack may still be
						// null.
						return osName != null;
			        }
		        }
	        }
	        catch (Exception ex)
	        {
		        logger.Warn(ex, "Failed to get OS name using WMI.");
	        }
	        // Reached when WMI threw or returned no object.
	        osName = null;
	        servicePack = null;
	        return false;
        }

	}
}
