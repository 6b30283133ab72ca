/*
 * Extension methods on ISystemIO that ignore the io instance and read the local machine directly:
 * file existence, false for a null path, the machine name, and the operating system caption.
 */
using System.Linq;
using System;
using Ranorex;
using Ranorex.Common.Util;
using Ranorex.Common.Types;
using Ranorex.Libs;

namespace Ranorex.Core
{
	internal static class SystemIOExtensions
	{
		public static bool FileExists(this ISystemIO io, AbsoluteFilePath file)
		{
			return file != null && System.IO.File.Exists(file.Value);
		}

		public static string HostName(this ISystemIO io)
		{
			return System.Environment.MachineName;
		}

		public static string OsVersion(this ISystemIO io)
		{
			// The WMI Caption is preferred; the HostMachineInformation string, evaluated before
			// the query runs, is the value UnwrapOr falls back to.
			return
				OptEx.Try(() => {

					// the management object collection is not generic,
					// hence the Cast<ManagementObject>().
					return new System.Management.ManagementObjectSearcher("SELECT Caption FROM Win32_OperatingSystem")
						.Get()
						.Cast<System.Management.ManagementObject>()
						.Select(x => x.GetPropertyValue("Caption"))
						.FirstOrDefault()?
						.ToString();
				})
				.UnwrapOr(HostMachineInformation.GetOSVersionString());
		}
	}
}
