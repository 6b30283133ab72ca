using System;
using System.IO;
using System.Runtime.InteropServices;
using NLog;

namespace Ranorex.Plugin.WinApp.Interop
{
#region Class
	/// <summary>
	/// App package info.
	/// </summary>
	internal class AppPackageInfo
	{
		#region Constants
		private const int MaxPackageFullNameLen = 2048;
		private const int MaxPackageInfoBufLen = 3072;
		#endregion


		#region Private fields
		private static readonly Logger logger = LogManager.GetCurrentClassLogger();
		#endregion

		#region Constructors

		private AppPackageInfo ()
		{
		}
		#endregion


		#region Methods

		public string Name { get; private set; }

		public string Publisher { get; internal set; }

		public string FamilyName { get; private set; }

		public string FullName { get; private set; }

		public string Path { get; private set; }

		public Version Version { get; internal set; }

		/// <summary>
		/// Returns null, with isImmersiveProcess false, when the process cannot be opened or is not
		/// an app. appId is set only when the user model id splits into exactly two parts on '!'.
		/// </summary>
		public static AppPackageInfo Create (IntPtr hwnd, int pid, out bool isImmersiveProcess, out string appId)
		{
			isImmersiveProcess = false;
			appId = null;

			IntPtr hProc = IntPtr.Zero;
			IntPtr hPackageInfo = IntPtr.Zero;
			try
			{
				logger.Trace(() => $"Create for hwnd {hwnd} in process {pid}.");

				hProc = NativeMethods.OpenProcess(NativeMethods.ProcessAccessFlags.QueryInformation, false, pid);
				if (hProc == IntPtr.Zero)
					return null;

				if (!(isImmersiveProcess = NativeMethods.IsImmersiveProcess(hProc)))
					// No package info available from non-app processes.
					return null;

				string packageFullName = GetPackageFullName(hProc);
				if (packageFullName == null)
					return null;
				logger.Trace(() => $"Process {pid} is app '{packageFullName}'.");

				NativeMethods.OpenPackageInfoByFullName(packageFullName, 0, ref hPackageInfo);
				if (hPackageInfo == IntPtr.Zero)
					return null;

				// The buffer has a fixed size: if the package info does not fit, the call fails
				// and null is returned.
				using (var pib = new CoTaskMemBuffer(MaxPackageInfoBufLen))
				{
					int packInfoBufLen = pib.Length, count;
					uint rc = NativeMethods.GetPackageInfo(hPackageInfo, NativeMethods.GetPackageInfoFlags.FilterHead
						 | NativeMethods.GetPackageInfoFlags.InformationFull, ref packInfoBufLen, pib.Pointer, out count);
					if (rc == 0 && count > 0) // ERROR_SUCCESS and info available
					{
						// FilterHead puts the head package first, so only the first record is
						// read.
						NativeMethods.PACKAGE_INFO pi = (NativeMethods.PACKAGE_INFO)Marshal.PtrToStructure(
						  pib.Pointer, typeof(NativeMethods.PACKAGE_INFO));

						var packInfo = new AppPackageInfo
						{
							Name = pi.packageId.name,
							FullName = packageFullName,
							FamilyName = pi.packageFamilyName,
							Path = pi.path,
							Publisher = pi.packageId.publisher,
							Version = new Version(
								pi.packageId.version.Major, pi.packageId.version.Minor, pi.packageId.version.Build, pi.packageId.version.Revision)
						};
						logger.Trace(() => $"Package info is '{packInfo}'.");

						// The previous call wrote back through this ref length, so it is reset to
						// the full buffer size.
						packInfoBufLen = pib.Length;
						if (NativeMethods.GetApplicationUserModelId(hProc, ref packInfoBufLen, pib.Pointer) == 0)
						{
							string[] appIdParts = Marshal.PtrToStringUni(pib.Pointer).Split('!');
							if (appIdParts.Length == 2)
								appId = appIdParts[1];
						}
						logger.Trace("App ID is '{0}'.", appId ?? "(null)");

						return packInfo;
					}
				}
			}
			catch (Exception ex)
			{
				logger.Warn(() => $"Create failed for process {pid}. {ex}");
			}
			finally
			{
				// Runs on every exit path, early returns and exceptions alike.
				NativeMethods.ClosePackageInfo(hPackageInfo);
				NativeMethods.CloseHandle(hProc);
			}
			return null;
		}

		public static AppPackageInfo Parse (string appFullName, string dir)
		{
			// format: Name_Version_Arch_ResourceId_PublisherId
			const char fieldDelim = '_';
			var fields = appFullName.Split(fieldDelim);
			if (fields.Length == 5)
			{
				const int nameIdx = 0, pubIdx = 4;

				string familyName = fields[nameIdx] + fieldDelim + fields[pubIdx];

				string manifestFile = System.IO.Path.Combine(dir, "AppxManifest.xml");
				if (File.Exists(manifestFile))
				{
					logger.Trace(() => $"Parsing package information for app '{appFullName}'.");
					return new AppPackageInfo
					{
						FullName = appFullName,
						FamilyName = familyName,
						Name = fields[nameIdx],
						Path = dir
					};
				}
			}
			return null;
		}

		public override string ToString() => $"(WinAppPackage Name:{Name} Publisher:{Publisher} FamilyName:{FamilyName} FullName:{FullName} Path:{Path} Version:{Version})";

		private static string GetPackageFullName(IntPtr hProc)
		{
			using (var mb = new CoTaskMemBuffer(MaxPackageFullNameLen))
			{
				int packFullNameLen = mb.Length;
				uint rc = NativeMethods.GetPackageFullName(hProc, ref packFullNameLen, mb.Pointer);
				if (rc == 0) // No error?
					return Marshal.PtrToStringUni(mb.Pointer);
			}
			return null;
		}
		#endregion
	} // (class AppPackageInfo)
#endregion
}
