/*
 * Gathers the Windows API access the core needs: foreground control, window geometry, process and
 * system queries (bitness, elevation, immersive apps, product type, memory, session), and starting
 * a process without the caller's elevation. Most public members are thin wrappers over the shared
 * native library or over the user32, kernel32 and advapi32 imports in the declarations region.
 * Failures are reported in different ways: some methods return false or an empty rectangle,
 * GetMemoryStatistics and GetExitCodeProcess throw Win32Exception, and
 * RunProcessWithNormalUserIntegrityLevel returns a Win32 error code. That last method chains pipe
 * creation, the shell window's process, token duplication and CreateProcessWithTokenW, closing
 * each intermediate handle in finally blocks.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Security.Principal;
using Microsoft.Win32.SafeHandles;
using Ranorex.Libs.WinApi;

namespace Ranorex.Core.WinApi
{
    /// <summary>
    /// Windows API functions the core uses (declarations and thin wrappers).
    /// </summary>
    internal static partial class Win32
    {
        /// <summary>The kind of Windows installation (OSVERSIONINFOEX.wProductType).</summary>
        public enum WindowsProductType : byte
        {
            /// <summary>
            /// The byte values follow wProductType, which GetWindowsProductType casts directly; any
            /// other byte becomes an unnamed value of this enum.
            /// </summary>
            Unknown = 0,
            WorkStation = 1,
            DomainController = 2,
            Server = 3
        }

        public static int GetWindowThreadProcessId(IntPtr hWnd, out int processId)
        {
            uint pid;
            var threadId = NativeMethods.GetWindowThreadProcessId(hWnd, out pid);
            // The native ids are unsigned and are cast to int bit for bit; a thread id of zero
            // means the handle was not a window.
            processId = (int)pid;
            return (int)threadId;
        }

        public static IntPtr GetForegroundWindow()
        {
            return NativeMethods.GetForegroundWindow();
        }

        public static bool SetForegroundWindow(IntPtr hWnd)
        {
            return NativeMethods.SetForegroundWindow(hWnd);
        }

        public static bool InvalidateRect(IntPtr hWnd, Rectangle rect, bool erase)
        {
            // RECT takes left, top, right and bottom, so a 10x20 rectangle at (5, 5) becomes (5,
            // 5, 15, 25).
            var r = new RECT(rect.Left, rect.Top, rect.Right, rect.Bottom);
            return ControlsNativeMethods.InvalidateRect(hWnd, ref r, erase);
        }

        public static bool BringToForeground(IntPtr hWnd)
        {
            return NativeUtilityMethods.BringToForeground(hWnd);
        }

        public static string GetClassName(IntPtr hWnd)
        {
            return NativeUtilityMethods.GetClassName(hWnd);
        }

        public static WindowStyles GetWindowStyle(IntPtr hWnd)
        {
            return NativeUtilityMethods.GetWindowStyle(hWnd);
        }

        public static bool GetWindowRect(IntPtr hWnd, out Rectangle rect)
        {
            RECT r;
            var ok = NativeMethods.GetWindowRect(hWnd, out r);
            // On failure the out value is Rectangle.Empty; on success the edges are turned into a
            // size, so (100, 50, 400, 250) gives a 300x200 rectangle at (100, 50).
            rect = ok ? Rectangle.FromLTRB(r.Left, r.Top, r.Right, r.Bottom) : Rectangle.Empty;
            return ok;
        }

        /// <summary>Returns the client area of the window in screen coordinates.</summary>
        public static Rectangle GetClientScreenRectangle(IntPtr hWnd)
        {
            RECT client;
            // The client rectangle is relative to the client area itself, so only its width and
            // height are used.
            if (!GetClientRect(hWnd, out client))
                return Rectangle.Empty;
            var origin = new Point(0, 0);
            // The screen position comes from mapping the client point (0, 0).
            ClientToScreen(hWnd, ref origin);
            return new Rectangle(origin.X, origin.Y, client.Right - client.Left, client.Bottom - client.Top);
        }

        public static IntPtr WindowFromPoint(Point point, bool withWorkaround)
        {
            return NativeUtilityMethods.WindowFromPoint(point, IntPtr.Zero, withWorkaround);
        }

        public static bool IsWow64Process()
        {
            return IsWow64Process(Process.GetCurrentProcess().Id);
        }

        public static bool IsWow64Process(int processId)
        {
            // A null result from the library is treated as false.
            return NativeUtilityMethods.IsWow64Process((uint)processId) ?? false;
        }

        public static bool IsWin8OrLater()
        {
            var v = Environment.OSVersion.Version;
            // Windows 8 reports version 6.2, so any version from 6.2 up, or any major version
            // above 6, counts; 6.1 does not.
            return Environment.OSVersion.Platform == PlatformID.Win32NT && (v.Major > 6 || v.Major == 6 && v.Minor >= 2);
        }

        public static bool IsCurrentProcessElevated()
        {
            // The identity is disposed after the check. IsInRole looks at the process token's
            // groups, so an administrator running without elevation under UAC yields false.
            using (var identity = WindowsIdentity.GetCurrent())
                return new WindowsPrincipal(identity).IsInRole(WindowsBuiltInRole.Administrator);
        }

        /// <summary>Returns whether the process is a Windows Store (immersive) app.</summary>
        public static bool IsImmersiveProcess(int processId)
        {
            // Query access is enough for the check; an invalid handle, because the process is gone
            // or access is denied, gives false rather than an exception.
            using (var handle = NativeMethods.OpenProcess(ProcessAccessFlags.QueryInformation, false, (uint)processId))
            {
                if (handle.IsInvalid)
                    return false;
                try
                {
                    return IsImmersiveProcess(handle.DangerousGetHandle());
                }
                catch (EntryPointNotFoundException)
                {
                    // When user32 has no IsImmersiveProcess export, the call throws
                    // EntryPointNotFoundException, which counts as not immersive.
                    return false;
                }
            }
        }

        public static WindowsProductType GetWindowsProductType()
        {
            // dwOSVersionInfoSize must carry the size of the extended struct so that GetVersionEx
            // fills wProductType; if the call fails, Unknown is returned.
            var info = new OSVERSIONINFOEX { dwOSVersionInfoSize = Marshal.SizeOf(typeof(OSVERSIONINFOEX)) };
            return GetVersionEx(ref info) ? (WindowsProductType)info.wProductType : WindowsProductType.Unknown;
        }

        public static void GetMemoryStatistics(out int memoryLoad, out long totalVirtual, out long totalPhysical,
            out long availableVirtual, out long availablePhysical)
        {
            var status = new MEMORYSTATUSEX { dwLength = (uint)Marshal.SizeOf(typeof(MEMORYSTATUSEX)) };
            // SetLastError on the import lets GetLastWin32Error report the native error in the
            // exception.
            if (!GlobalMemoryStatusEx(ref status))
                throw new Win32Exception(Marshal.GetLastWin32Error());
            // The unsigned native counters are cast to signed types; dwMemoryLoad is a percentage
            // from 0 to 100.
            memoryLoad = (int)status.dwMemoryLoad;
            totalVirtual = (long)status.ullTotalVirtual;
            totalPhysical = (long)status.ullTotalPhys;
            availableVirtual = (long)status.ullAvailVirtual;
            availablePhysical = (long)status.ullAvailPhys;
        }

        public static int GetCurrentSessionId()
        {
            return Process.GetCurrentProcess().SessionId;
        }

        public static bool SetProcessDPIAware()
        {
            return SetProcessDPIAwareNative();
        }

        public static int GetExitCodeProcess(SafeWaitHandle process)
        {
            uint exitCode;
            if (!GetExitCodeProcessNative(process, out exitCode))
                throw new Win32Exception(Marshal.GetLastWin32Error());
            // The unsigned exit code is cast to int, so codes at or above 2^31 come back negative.
            return (int)exitCode;
        }

        public static int RunProcessWithNormalUserIntegrityLevel(string fileName, string arguments,
            out SafeWaitHandle process, out SafeFileHandle stdOutRead, out SafeFileHandle stdOutWrite)
        {
            // Passes a null working directory, so the child starts in the caller's current
            // directory, and asks for a normal window.
            return RunProcessWithNormalUserIntegrityLevel(fileName, arguments, null, false, out process, out stdOutRead, out stdOutWrite);
        }

        /// <summary>
        /// Starts a process with the token of the desktop shell, i.e. without the elevation of the
        /// current process. Its standard output is redirected into a pipe. Returns 0 or a Win32 error code.
        /// </summary>
        public static int RunProcessWithNormalUserIntegrityLevel(string fileName, string arguments, string workingDirectory, bool maximized,
            out SafeWaitHandle process, out SafeFileHandle stdOutRead, out SafeFileHandle stdOutWrite)
        {
            // Zero handles are assigned first so that every early return leaves the caller three
            // disposable handles; CreatePipe then overwrites the two pipe handles.
            process = new SafeWaitHandle(IntPtr.Zero, true);
            stdOutRead = new SafeFileHandle(IntPtr.Zero, true);
            stdOutWrite = new SafeFileHandle(IntPtr.Zero, true);

            // bInheritHandle makes both pipe ends inheritable; the next step clears inheritance on
            // the read end so that only the write end can reach the child.
            var security = new SECURITY_ATTRIBUTES { nLength = Marshal.SizeOf(typeof(SECURITY_ATTRIBUTES)), bInheritHandle = true };
            if (!CreatePipe(out stdOutRead, out stdOutWrite, ref security, 0))
                return Marshal.GetLastWin32Error();
            SetHandleInformation(stdOutRead, HANDLE_FLAG_INHERIT, 0);

            // The desktop shell's process supplies the token for the child; a zero shell window,
            // or a zero thread id from GetWindowThreadProcessId, returns the last error.
            var shellWindow = GetShellWindow();
            uint shellPid;
            if (shellWindow == IntPtr.Zero || NativeMethods.GetWindowThreadProcessId(shellWindow, out shellPid) == 0)
                return Marshal.GetLastWin32Error();

            using (var shellProcess = NativeMethods.OpenProcess(ProcessAccessFlags.QueryInformation, false, shellPid))
            {
                if (shellProcess.IsInvalid)
                    return Marshal.GetLastWin32Error();

                IntPtr shellToken, primaryToken;
                // TOKEN_DUPLICATE is all DuplicateTokenEx needs on the shell's token, and the
                // finally block closes that token whether duplication succeeds or not.
                if (!OpenProcessToken(shellProcess.DangerousGetHandle(), TOKEN_DUPLICATE, out shellToken))
                    return Marshal.GetLastWin32Error();
                try
                {
                    // The duplicate is made a primary token, the kind of token
                    // CreateProcessWithTokenW takes.
                    if (!DuplicateTokenEx(shellToken, TOKEN_ALL_ACCESS_FOR_CREATE, IntPtr.Zero, 2 /* SecurityImpersonation */, 1 /* TokenPrimary */, out primaryToken))
                        return Marshal.GetLastWin32Error();
                }
                finally
                {
                    CloseHandle(shellToken);
                }

                try
                {
                    // Standard output and standard error both go to the pipe's write end;
                    // STARTF_USESHOWWINDOW makes wShowWindow take effect.
                    var startup = new STARTUPINFO
                    {
                        cb = Marshal.SizeOf(typeof(STARTUPINFO)),
                        dwFlags = STARTF_USESTDHANDLES | STARTF_USESHOWWINDOW,
                        wShowWindow = (short)(maximized ? 3 : 1),
                        hStdOutput = stdOutWrite.DangerousGetHandle(),
                        hStdError = stdOutWrite.DangerousGetHandle()
                    };
                    PROCESS_INFORMATION info;
                    // The file name is quoted so a path with spaces stays one token, while the
                    // arguments are appended after one space without quoting; for example,
                    // C:\Tools\my app.exe with -v becomes "C:\Tools\my app.exe" -v.
                    var commandLine = "\"" + fileName + "\"" + (string.IsNullOrEmpty(arguments) ? string.Empty : " " + arguments);
                    if (!CreateProcessWithTokenW(primaryToken, 0, null, commandLine, 0, IntPtr.Zero, workingDirectory, ref startup, out info))
                        return Marshal.GetLastWin32Error();

                    // The thread handle is not needed and is closed at once; the process handle
                    // goes to the caller inside a SafeWaitHandle, which owns it and closes it.
                    CloseHandle(info.hThread);
                    process = new SafeWaitHandle(info.hProcess, true);
                    return 0;
                }
                finally
                {
                    // Runs on every path once the primary token exists, including a failed
                    // CreateProcessWithTokenW.
                    CloseHandle(primaryToken);
                }
            }
        }

        #region declarations

        private const uint HANDLE_FLAG_INHERIT = 1;
        private const uint TOKEN_DUPLICATE = 0x0002;
        private const uint TOKEN_ALL_ACCESS_FOR_CREATE = 0x018B;
        private const int STARTF_USESHOWWINDOW = 0x0001;
        private const int STARTF_USESTDHANDLES = 0x0100;

        /// <summary>
        /// Field order and types follow the native layouts, whose sizes the methods report through
        /// Marshal.SizeOf in nLength, cb, dwOSVersionInfoSize and dwLength; reordering fields
        /// breaks these calls.
        /// </summary>
        [StructLayout(LayoutKind.Sequential)]
        private struct SECURITY_ATTRIBUTES
        {
            public int nLength;
            public IntPtr lpSecurityDescriptor;
            public bool bInheritHandle;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct STARTUPINFO
        {
            public int cb;
            public string lpReserved;
            public string lpDesktop;
            public string lpTitle;
            public int dwX, dwY, dwXSize, dwYSize, dwXCountChars, dwYCountChars, dwFillAttribute, dwFlags;
            public short wShowWindow, cbReserved2;
            public IntPtr lpReserved2, hStdInput, hStdOutput, hStdError;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct PROCESS_INFORMATION
        {
            public IntPtr hProcess, hThread;
            public int dwProcessId, dwThreadId;
        }

        [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
        private struct OSVERSIONINFOEX
        {
            public int dwOSVersionInfoSize, dwMajorVersion, dwMinorVersion, dwBuildNumber, dwPlatformId;
            /// <summary>
            /// Marshalled inline as 128 characters, so the fields after it keep their native
            /// offsets.
            /// </summary>
            [MarshalAs(UnmanagedType.ByValTStr, SizeConst = 128)]
            public string szCSDVersion;
            public short wServicePackMajor, wServicePackMinor, wSuiteMask;
            public byte wProductType, wReserved;
        }

        [StructLayout(LayoutKind.Sequential)]
        private struct MEMORYSTATUSEX
        {
            public uint dwLength, dwMemoryLoad;
            public ulong ullTotalPhys, ullAvailPhys, ullTotalPageFile, ullAvailPageFile, ullTotalVirtual, ullAvailVirtual, ullAvailExtendedVirtual;
        }

        /// <summary>Enumerates the display devices (EnumDisplayDevicesW).</summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "EnumDisplayDevicesW")]
        internal static extern bool EnumDisplayDevices(string lpDevice, uint iDevNum, ref DISPLAY_DEVICE lpDisplayDevice, uint dwFlags);

        [DllImport("user32.dll")]
        private static extern bool GetClientRect(IntPtr hWnd, out RECT rect);

        [DllImport("user32.dll")]
        private static extern bool ClientToScreen(IntPtr hWnd, ref Point point);

        [DllImport("user32.dll")]
        private static extern IntPtr GetShellWindow();

        [DllImport("user32.dll", EntryPoint = "IsImmersiveProcess", SetLastError = true)]
        private static extern bool IsImmersiveProcess(IntPtr process);

        [DllImport("user32.dll", EntryPoint = "SetProcessDPIAware")]
        private static extern bool SetProcessDPIAwareNative();

        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        private static extern bool GetVersionEx(ref OSVERSIONINFOEX info);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool GlobalMemoryStatusEx(ref MEMORYSTATUSEX buffer);

        [DllImport("kernel32.dll", EntryPoint = "GetExitCodeProcess", SetLastError = true)]
        private static extern bool GetExitCodeProcessNative(SafeWaitHandle process, out uint exitCode);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CreatePipe(out SafeFileHandle readPipe, out SafeFileHandle writePipe, ref SECURITY_ATTRIBUTES attributes, uint size);

        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool SetHandleInformation(SafeFileHandle handle, uint mask, uint flags);

        /// <summary>
        /// Used for raw IntPtr handles (the tokens and the thread handle), while the pipe and
        /// process handles are owned by safe handle objects.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        private static extern bool CloseHandle(IntPtr handle);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool OpenProcessToken(IntPtr process, uint desiredAccess, out IntPtr token);

        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool DuplicateTokenEx(IntPtr token, uint desiredAccess, IntPtr attributes, int impersonationLevel, int tokenType, out IntPtr newToken);

        [DllImport("advapi32.dll", CharSet = CharSet.Unicode, SetLastError = true)]
        private static extern bool CreateProcessWithTokenW(IntPtr token, int logonFlags, string applicationName, string commandLine,
            int creationFlags, IntPtr environment, string currentDirectory, ref STARTUPINFO startupInfo, out PROCESS_INFORMATION processInformation);

        #endregion

        /// <summary>
        /// InvalidateRect takes the RECT by reference; erase asks for the background to be erased
        /// when the area is repainted.
        /// </summary>
        private static class ControlsNativeMethods
        {
            [DllImport("user32.dll")]
            public static extern bool InvalidateRect(IntPtr hWnd, ref RECT rect, bool erase);
        }
    }
}
