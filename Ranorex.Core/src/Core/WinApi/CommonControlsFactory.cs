using System;
using System.Drawing;
using System.Runtime.InteropServices;
using Ranorex.Core.Injection;
using Ranorex.Core.WinApi;
using Ranorex.Libs.WinApi;

namespace Ranorex.Core
{
    /// <summary>
    /// Creates the common controls access for the process of a window. Messages whose answer the
    /// control writes to a pointer need memory in the control's process: the access allocates it
    /// there and reads the answer back. A process of the other bitness is served by the BitBridge of
    /// its bitness (<see cref="BridgedCommonControls"/>).
    /// </summary>
    internal static class CommonControlsFactory
    {
        private const uint TB_GETITEMRECT = 0x0400 + 29;
        private const int ControlNameBufferChars = 1024;

        /// <summary>
        /// Returns the access for the process of <paramref name="hwnd"/>; for a process of the other bitness, the
        /// bridge's, or one that answers nothing with the limitation when the bridge is off or cannot be reached.
        /// </summary>
        public static ICommonControls Create(IntPtr hwnd, out TechnologyLimitation limitation)
        {
            limitation = null;
            int pid;
            Win32.GetWindowThreadProcessId(hwnd, out pid);
            bool x86BitBridge;
            if (NativeUtilityMethods.IsBitBridgeNeeded((uint)pid, out x86BitBridge) == true)
                return BridgedCommonControls.Create(pid, x86BitBridge, out limitation);
            return CreateLocal(hwnd);
        }

        /// <summary>
        /// The access of this process to the process of <paramref name="hwnd"/> (also the one a BitBridge serves);
        /// where the process cannot be opened, its memory calls answer nothing.
        /// </summary>
        internal static ICommonControls CreateLocal(IntPtr hwnd)
        {
            int pid;
            Win32.GetWindowThreadProcessId(hwnd, out pid);
            var process = NativeUtilityMethods.OpenProcessReadWrite((uint)pid, false);
            return new RemoteProcessCommonControls(process == null || process.IsInvalid ? null : process);
        }

        private sealed class RemoteProcessCommonControls : ICommonControls
        {
            private readonly Microsoft.Win32.SafeHandles.SafeWaitHandle process;

            internal RemoteProcessCommonControls(Microsoft.Win32.SafeHandles.SafeWaitHandle process)
            {
                this.process = process;
            }

            public bool GetToolBarItemRect(IntPtr toolbarHandle, int index, out Rectangle rect)
            {
                rect = Rectangle.Empty;
                if (process == null)
                    return false;
                var remote = NativeUtilityMethods.AllocProcessMemory(process, new UIntPtr((uint)Marshal.SizeOf(typeof(RECT))));
                if (remote == IntPtr.Zero)
                    return false;
                try
                {
                    if (Win32.SendMessage(toolbarHandle, TB_GETITEMRECT, new IntPtr(index), remote) == IntPtr.Zero)
                        return false;
                    var r = NativeUtilityMethods.ReadArrayFromProcessMemory<RECT>(process, remote, 1)[0];
                    rect = Rectangle.FromLTRB(r.Left, r.Top, r.Right, r.Bottom);
                    return true;
                }
                finally
                {
                    NativeUtilityMethods.FreeProcessMemory(process, remote);
                }
            }

            /// <summary>
            /// Windows Forms controls answer the registered message "WM_GETCONTROLNAME" (buffer size, buffer) with
            /// their name, written into the buffer in their process.
            /// </summary>
            public string GetControlName(IntPtr handle)
            {
                if (process == null)
                    return null;
                var bytes = ControlNameBufferChars * 2;
                var remote = NativeUtilityMethods.AllocProcessMemory(process, new UIntPtr((uint)bytes));
                if (remote == IntPtr.Zero)
                    return null;
                try
                {
                    var message = Win32.RegisterWindowMessage("WM_GETCONTROLNAME");
                    var length = Win32.SendMessage(handle, message, new IntPtr(bytes), remote).ToInt32();
                    if (length <= 0)
                        return null;
                    var units = NativeUtilityMethods.ReadArrayFromProcessMemory<ushort>(process, remote, Math.Min(length, ControlNameBufferChars));
                    if (units == null)
                        return null;
                    var chars = new char[units.Length];
                    for (var i = 0; i < units.Length; i++)
                        chars[i] = (char)units[i];
                    return new string(chars).TrimEnd('\0');
                }
                finally
                {
                    NativeUtilityMethods.FreeProcessMemory(process, remote);
                }
            }

            public Result<IDotNetThingy> InjectManagedEndpoint(IntPtr hwnd, int callerProcessId, Injector.InjectionFlags injectionFlags)
            {
                return Injector.Connect(Injector.Inject(hwnd, callerProcessId, injectionFlags));
            }
        }
    }
}
