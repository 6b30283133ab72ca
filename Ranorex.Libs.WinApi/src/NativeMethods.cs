/*
 * Declares the native entry points in user32, kernel32, gdi32, iphlpapi, dwmapi and
 * UIAutomationCore, plus two callback delegates and two constants. Each declaration only describes
 * the native signature, and the marshalling attributes decide how bools, strings and out values
 * cross the boundary. Where SetLastError is set, the caller reads the Win32 error through
 * Marshal.GetLastWin32Error right after a failing call. Several calls must be paired by callers:
 * VirtualAllocEx with VirtualFreeEx, GetWindowDC with ReleaseDC, CreateCompatibleDC with DeleteDC,
 * and CreateCompatibleBitmap with DeleteObject.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.Win32.SafeHandles;

namespace Ranorex.Libs.WinApi
{
    /// <summary>
    /// P/Invoke declarations of the Win32 functions used through this namespace.
    /// </summary>
    static internal class NativeMethods
    {
        /// <summary>
        /// As hWndInsertAfter in SetWindowPos, the zero handle places the window at the top of the
        /// Z order.
        /// </summary>
        public static readonly IntPtr HWND_TOP = IntPtr.Zero;

        /// <summary>
        /// Value found in NMHDR.code when a common control reports a click notification.
        /// </summary>
        public const int NM_CLICK = -2;

        /// <summary>
        /// Returns the control identifier of a child window, or zero on failure.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern int GetDlgCtrlID(IntPtr hWnd);

        /// <summary>
        /// Callback for EnumChildWindows; returning false stops the enumeration, and lParam is
        /// passed through unchanged.
        /// </summary>
        public delegate bool EnumWindowProc(IntPtr hwnd, IntPtr lParam);

        /// <summary>
        /// Callback for EnumWindows that receives SearchData by reference, so every call reads and
        /// updates the one struct the caller passed in.
        /// </summary>
        public delegate bool EnumWindowsProc(IntPtr hWnd, ref SearchData data);

        /// <summary>
        /// On failure the returned handle is invalid, so check IsInvalid and the last Win32 error;
        /// disposing the SafeWaitHandle closes the process handle.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern SafeWaitHandle OpenProcess(ProcessAccessFlags dwDesiredAccess, bool bInheritHandle, uint dwProcessId);

        /// <summary>
        /// Returns a pseudo-handle for the calling process; closing it when the SafeWaitHandle is
        /// disposed has no effect.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern SafeWaitHandle GetCurrentProcess();

        /// <summary>
        /// wow64Process is true only for a 32-bit process on 64-bit Windows, and false for native
        /// 64-bit processes and on 32-bit Windows.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsWow64Process(SafeWaitHandle hProcess, [MarshalAs(UnmanagedType.Bool)] out bool wow64Process);

        /// <summary>
        /// Allocates memory inside another process and returns zero on failure; the region must
        /// later be released with VirtualFreeEx.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern IntPtr VirtualAllocEx(IntPtr hProcess, IntPtr lpAddress, UIntPtr dwSize, AllocationType flAllocationType, MemoryProtection flProtect);

        /// <summary>
        /// When releasing, lpAddress must be the base returned by VirtualAllocEx and dwSize must be
        /// zero.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool VirtualFreeEx(IntPtr hProcess, IntPtr lpAddress, UIntPtr dwSize, FreeType dwFreeType);

        /// <summary>
        /// Copies nSize bytes from the other process into a buffer the caller has allocated; the
        /// out value gives the number of bytes actually copied.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ReadProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, IntPtr lpBuffer, UIntPtr nSize, out UIntPtr lpNumberOfBytesRead);

        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool WriteProcessMemory(IntPtr hProcess, IntPtr lpBaseAddress, IntPtr lpBuffer, UIntPtr nSize, out UIntPtr lpNumberOfBytesWritten);

        /// <summary>
        /// lpdwSize goes in as the StringBuilder capacity in characters and comes back as the path
        /// length without the terminator.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode, EntryPoint = "QueryFullProcessImageNameW", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool QueryFullProcessImageName(SafeHandle hProcess, QueryFullProcessImageNameFlags dwFlags, StringBuilder lpExeName, ref uint lpdwSize);

        /// <summary>
        /// Returns the copied length; a result equal to nSize means the path was truncated, and a
        /// zero hModule names the current executable.
        /// </summary>
        [DllImport("kernel32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern uint GetModuleFileName(IntPtr hModule, StringBuilder lpFilename, int nSize);

        [DllImport("kernel32.dll", SetLastError = true)]
        public static extern int GetProcessId(IntPtr hProcess);

        /// <summary>
        /// The delegate must stay referenced for as long as it is registered, because the native
        /// side keeps only a function pointer to it.
        /// </summary>
        [DllImport("kernel32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetConsoleCtrlHandler(ConsoleCtrlDelegate handlerRoutine, [MarshalAs(UnmanagedType.Bool)] bool add);

        /// <summary>
        /// When the buffer is too small, this returns an error and writes the needed size to
        /// dwOutBufLen, so callers call it a second time with a buffer of that size; zero means
        /// success.
        /// </summary>
        [DllImport("iphlpapi.dll", SetLastError = true)]
        public static extern uint GetExtendedTcpTable(IntPtr pTcpTable, ref int dwOutBufLen, bool sort, uint ipVersion, TCP_TABLE_CLASS tblClass, uint reserved);

        /// <summary>
        /// Takes a pointer to one TCP row and returns a Win32 error code, with zero on success.
        /// </summary>
        [DllImport("iphlpapi.dll")]
        public static extern int SetTcpEntry(IntPtr pTcpRow);

        [DllImport("user32.dll")]
        public static extern uint GetGuiResources(IntPtr hProcess, uint uiFlags);

        /// <summary>
        /// SetWindowLongPtr is exported only by 64-bit user32, so 32-bit processes must call
        /// SetWindowLong32 instead.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", SetLastError = true)]
        public static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, IntPtr dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong", SetLastError = true)]
        public static extern int SetWindowLong32(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary>
        /// GetWindowLongPtr is likewise a 64-bit export; GetWindowLongPtr32 maps to GetWindowLong
        /// for 32-bit processes.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr", SetLastError = true)]
        public static extern IntPtr GetWindowLongPtr64(IntPtr hWnd, WindowLongFlags nIndex);

        [DllImport("user32.dll", EntryPoint = "GetWindowLong", SetLastError = true)]
        public static extern int GetWindowLongPtr32(IntPtr hWnd, WindowLongFlags nIndex);

        /// <summary>
        /// Returns the number of characters copied, or zero on failure; nMaxCount should match the
        /// StringBuilder capacity.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern int GetClassName(IntPtr hWnd, StringBuilder lpClassName, int nMaxCount);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr GetParent(IntPtr hWnd);

        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr GetWindow(IntPtr hWnd, GetWindow_Cmd uCmd);

        [DllImport("user32.dll")]
        public static extern IntPtr GetAncestor(IntPtr hwnd, GetAncestorFlags flags);

        [DllImport("user32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetForegroundWindow(IntPtr hWnd);

        /// <summary>
        /// Returns zero on failure or timeout; the message result comes back through lpdwResult.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Auto, SetLastError = true)]
        public static extern IntPtr SendMessageTimeout(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam, SendMessageTimeoutFlags fuFlags, uint uTimeout, out IntPtr lpdwResult);

        /// <summary>
        /// lParam is marshalled as a UTF-16 pointer that is valid only during the call.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        public static extern IntPtr SendMessage(IntPtr hWnd, uint msg, IntPtr wParam, string lParam);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsIconic(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool IsWindowVisible(IntPtr hWnd);

        /// <summary>
        /// The return value says whether the window was visible before the call, not whether the
        /// call succeeded.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ShowWindow(IntPtr hWnd, ShowWindowCommands nCmdShow);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, SetWindowPosFlags uFlags);

        /// <summary>
        /// The rectangle is given in screen coordinates.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool GetWindowRect(IntPtr hWnd, out RECT lpRect);

        /// <summary>
        /// Converts the point in place from screen coordinates to client coordinates.
        /// </summary>
        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool ScreenToClient(IntPtr hWnd, ref Point lpPoint);

        /// <summary>
        /// pt is in client coordinates of the parent; the parent itself is returned when no child
        /// matches the flags.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr ChildWindowFromPointEx(IntPtr hWndParent, Point pt, WindowFromPointFlags uFlags);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool EnumChildWindows(IntPtr hWndParent, EnumWindowProc lpEnumFunc, IntPtr lParam);

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool EnumWindows(EnumWindowsProc lpEnumFunc, ref SearchData data);

        /// <summary>
        /// Returns the thread id and writes the owning process id to the out parameter.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint lpdwProcessId);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DestroyIcon(IntPtr hIcon);

        /// <summary>
        /// The DC must be released with ReleaseDC using the same hWnd.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr GetWindowDC(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);

        [DllImport("user32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool PrintWindow(IntPtr hwnd, IntPtr hdcBlt, uint nFlags);

        [DllImport("gdi32.dll", SetLastError = true)]
        public static extern IntPtr CreateCompatibleDC(IntPtr hdc);

        /// <summary>
        /// Create the bitmap from the window DC rather than the memory DC, otherwise it is
        /// monochrome; free it with DeleteObject.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr CreateCompatibleBitmap(IntPtr hdc, int nWidth, int nHeight);

        /// <summary>
        /// Returns the object that was selected before; select it back before deleting the DC.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern IntPtr SelectObject(IntPtr hdc, IntPtr hgdiobj);

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteObject(IntPtr hObject);

        [DllImport("gdi32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool DeleteDC(IntPtr hdc);

        [DllImport("gdi32.dll", SetLastError = true)]
        [return: MarshalAs(UnmanagedType.Bool)]
        public static extern bool BitBlt(IntPtr hdcDest, int nXDest, int nYDest, int nWidth, int nHeight, IntPtr hdcSrc, int nXSrc, int nYSrc, int dwRop);

        /// <summary>
        /// Returns an HRESULT; enabled is meaningful only when that result is zero.
        /// </summary>
        [DllImport("dwmapi.dll")]
        public static extern int DwmIsCompositionEnabled([MarshalAs(UnmanagedType.Bool)] out bool enabled);

        [DllImport("UIAutomationCore.dll")]
        public static extern int UiaDisconnectAllProviders();
    }
}
