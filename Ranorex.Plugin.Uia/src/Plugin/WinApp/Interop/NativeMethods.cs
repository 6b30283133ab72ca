/*
 * Declares the Win32 and COM entry points for reading a process's app package identity and
 * details, controlling package debugging and execution state, and querying app visibility per
 * monitor. Callers open a process handle with OpenProcess, pass it to the package-name calls, and
 * release it with CloseHandle. Package details come from a reference opened by full name, read
 * with GetPackageInfo and released with ClosePackageInfo. The COM types are created through their
 * coclass interfaces, so new PackageDebugSettingsClass() or new AppVisibilityClass() instantiates
 * the matching class.
 */
using System;
using System.Runtime.InteropServices;

namespace Ranorex.Plugin.WinApp.Interop
{
	/// <summary>
	/// Declarations of the Windows app package, package debug settings and app visibility APIs.
	/// </summary>
	internal static class NativeMethods
	{
		[Flags]
		internal enum ProcessAccessFlags : uint
		{
			QueryInformation = 0x00000400
		}

		[Flags]
		internal enum GetPackageInfoFlags : uint
		{
			FilterHead = 0x00000010,
			InformationFull = 0x00000100
		}

		internal enum PACKAGE_EXECUTION_STATE
		{
			PES_UNKNOWN = 0,
			PES_RUNNING = 1,
			PES_SUSPENDING = 2,
			PES_SUSPENDED = 3,
			PES_TERMINATED = 4
		}

		internal enum MONITOR_APP_VISIBILITY
		{
			MAV_UNKNOWN = 0,
			MAV_NO_APP_VISIBLE = 1,
			MAV_APP_VISIBLE = 2
		}

		/// <summary>
		/// Fields run from least to most significant part, matching the native memory order of the
		/// packed version; reordering them would swap the parts when marshalled.
		/// </summary>
		[StructLayout(LayoutKind.Sequential)]
		internal struct PACKAGE_VERSION
		{
			public ushort Revision;
			public ushort Build;
			public ushort Minor;
			public ushort Major;
		}

		/// <summary>
		/// The Unicode char set makes each string field marshal as a pointer to a wide-character
		/// string.
		/// </summary>
		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct PACKAGE_ID
		{
			public uint reserved;
			public uint processorArchitecture;
			public PACKAGE_VERSION version;
			public string name;
			public string publisher;
			public string resourceId;
			public string publisherId;
		}

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		internal struct PACKAGE_INFO
		{
			public uint reserved;
			public uint flags;
			public string path;
			public string packageFullName;
			public string packageFamilyName;
			public PACKAGE_ID packageId;
		}

		/// <summary>
		/// EnumDisplayMonitors calls this once per monitor; returning false stops the enumeration.
		/// </summary>
		internal delegate bool MonitorEnumProc(IntPtr hMonitor, IntPtr hdcMonitor, IntPtr lprcMonitor, IntPtr dwData);

		[DllImport("kernel32.dll", SetLastError = true)]
		internal static extern IntPtr OpenProcess(ProcessAccessFlags dwDesiredAccess, bool bInheritHandle, int dwProcessId);

		[DllImport("kernel32.dll", SetLastError = true)]
		internal static extern bool CloseHandle(IntPtr hObject);

		[DllImport("user32.dll", SetLastError = true)]
		internal static extern bool IsImmersiveProcess(IntPtr hProcess);

		[DllImport("user32.dll")]
		internal static extern bool EnumDisplayMonitors(IntPtr hdc, IntPtr lprcClip, MonitorEnumProc lpfnEnum, IntPtr dwData);

		/// <summary>
		/// Returns a Win32 error code, zero on success. With too small a length it reports an
		/// insufficient buffer and writes the needed length in characters, so callers ask once for
		/// the size and again with an unmanaged buffer they allocate.
		/// </summary>
		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		internal static extern uint GetPackageFullName(IntPtr hProcess, ref int packageFullNameLength, IntPtr packageFullName);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		internal static extern uint GetApplicationUserModelId(IntPtr hProcess, ref int applicationUserModelIdLength, IntPtr applicationUserModelId);

		[DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
		internal static extern uint OpenPackageInfoByFullName(string packageFullName, uint reserved, ref IntPtr packageInfoReference);

		/// <summary>
		/// Writes PACKAGE_INFO records into the caller's buffer and their number into count;
		/// bufferLength follows the same size-then-fill rule as GetPackageFullName.
		/// </summary>
		[DllImport("kernel32.dll")]
		internal static extern uint GetPackageInfo(IntPtr packageInfoReference, GetPackageInfoFlags flags, ref int bufferLength, IntPtr buffer, out int count);

		[DllImport("kernel32.dll")]
		internal static extern uint ClosePackageInfo(IntPtr packageInfoReference);

		/// <summary>
		/// Methods must stay in the native vtable order; since they return void, a failing HRESULT
		/// surfaces as a COMException.
		/// </summary>
		[ComImport, Guid("F27C3930-8029-4AD1-94E3-3DBA417810C1"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		internal interface IPackageDebugSettings
		{
			void EnableDebugging([MarshalAs(UnmanagedType.LPWStr)] string packageFullName, [MarshalAs(UnmanagedType.LPWStr)] string debuggerCommandLine, IntPtr environment);
			void DisableDebugging([MarshalAs(UnmanagedType.LPWStr)] string packageFullName);
			void Suspend([MarshalAs(UnmanagedType.LPWStr)] string packageFullName);
			void Resume([MarshalAs(UnmanagedType.LPWStr)] string packageFullName);
			void TerminateAllProcesses([MarshalAs(UnmanagedType.LPWStr)] string packageFullName);
			void SetTargetSessionId(uint sessionId);
			void EnumerateBackgroundTasks([MarshalAs(UnmanagedType.LPWStr)] string packageFullName, out uint taskCount, out IntPtr taskIds, out IntPtr taskNames);
			void ActivateBackgroundTask(ref Guid taskId);
			void StartServicing([MarshalAs(UnmanagedType.LPWStr)] string packageFullName);
			void StopServicing([MarshalAs(UnmanagedType.LPWStr)] string packageFullName);
			void StartSessionRedirection([MarshalAs(UnmanagedType.LPWStr)] string packageFullName, uint sessionId);
			void StopSessionRedirection([MarshalAs(UnmanagedType.LPWStr)] string packageFullName);
			void GetPackageExecutionState([MarshalAs(UnmanagedType.LPWStr)] string packageFullName, out PACKAGE_EXECUTION_STATE packageExecutionState);
		}

		[ComImport, Guid("F27C3930-8029-4AD1-94E3-3DBA417810C1"), CoClass(typeof(PackageDebugSettings))]
		internal interface PackageDebugSettingsClass : IPackageDebugSettings
		{
		}

		[ComImport, Guid("B1AEC16F-2383-4852-B0E9-8F0B1DC66B4D")]
		internal class PackageDebugSettings
		{
		}

		[ComImport, Guid("2246EA2D-CAEA-4444-A3C4-6DE827E44313"), InterfaceType(ComInterfaceType.InterfaceIsIUnknown)]
		internal interface IAppVisibility
		{
			void GetAppVisibilityOnMonitor(IntPtr hMonitor, out MONITOR_APP_VISIBILITY pMode);
			/// <summary>
			/// pfVisible is a Win32 BOOL, nonzero when the launcher is shown.
			/// </summary>
			void IsLauncherVisible(out int pfVisible);
		}

		[ComImport, Guid("2246EA2D-CAEA-4444-A3C4-6DE827E44313"), CoClass(typeof(AppVisibility))]
		internal interface AppVisibilityClass : IAppVisibility
		{
		}

		[ComImport, Guid("7E5FE3D9-985F-4908-91F9-EE19F9FD1514")]
		internal class AppVisibility
		{
		}
	}
}
