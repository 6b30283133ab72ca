using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.Text;
using System.Diagnostics.CodeAnalysis;
using Microsoft.Win32.SafeHandles;

namespace Ranorex.Libs.WinApi
{
    /// <summary>
    /// Provides utility methods which support the P/Invoke operations in <see cref="NativeMethods"/>.
    /// </summary>
    static internal class NativeUtilityMethods
    {
        /// <summary>
        /// This is the Win32 error code returned when a caller's buffer is too small.
        /// </summary>
        public const int ERROR_INSUFFICIENT_BUFFER = 122;
        /// <summary>
        /// This is the timeout in milliseconds for SendMessageTimeout, so a hung window cannot
        /// block the caller indefinitely.
        /// </summary>
        private const int WINAPI_MSG_TIMEOUT = 2500;

        /// <inheritdoc cref="OpenProcessReadWrite(uint, bool)" />
        /// <returns><inheritdoc cref="OpenProcessReadWrite(uint, bool)" />.</returns>
        public static SafeWaitHandle OpenProcessReadWrite(uint pid)
        {
            // By default the bitness check runs first, so a process that needs a bit bridge is
            // never opened.
            return OpenProcessReadWrite(pid,
                                        true);
        }

        /// <summary>
        /// Opens the specified process with read write access.
        /// </summary>
        /// <returns>
        /// A handle for the process or
        /// <see langword="null"/> if the handle could not be created.
        /// </returns>
        /// <param name="pid">The id of the process to be opened.</param>
        /// <param name="checkIfBitBridgeNeeded">
        /// Indicates whether to check if
        /// <paramref name="pid"/> id of a WOW 64 process.
        /// </param>
        /// <exception cref="Win32Exception">A handle to the process does
        /// not have the required access rights. That means the target process
        /// was ≥ than the local process in the process hierarchy.</exception>
        public static SafeWaitHandle OpenProcessReadWrite(uint pid,
                                                          bool checkIfBitBridgeNeeded)
        {
            // Both true and null (undetermined) return null here. Only a confirmed false goes on
            // to open the process.
            if(checkIfBitBridgeNeeded)
             if(IsBitBridgeNeeded(pid,
                                  out _) != false)
              return null;

            // Get the minimum needed rights to read and write in the remote process
            return NativeMethods
                .OpenProcess(ProcessAccessFlags.VirtualMemoryOperation
                             | ProcessAccessFlags.VirtualMemoryRead
                             | ProcessAccessFlags.VirtualMemoryWrite,
                             false,
                             pid);
        }

        /// <summary>
        /// Determines if the architecture of the process with <paramref name="procId"/>
        /// matches the architecture of the running Ranorex process.
        /// </summary>
        /// <remarks>
        /// Supports checking if the process with <paramref name="procId"/> is on 64 Bit
        /// for a running 32 Bit application on a 64 Bit machine.
        /// </remarks>
        /// <param name="procId">
        /// The unique ID of the process for which to check.
        /// </param>
        /// <param name="x86BitBridge">
        /// Whether the process with <paramref name="procId"/> is x86.
        /// </param>
        /// <returns>A value indicating whether the architecture of the process with
        /// <paramref name="procId"/> matches the architecture of the running Ranorex process.</returns>
        public static bool? IsBitBridgeNeeded(uint procId,
                                              out bool x86BitBridge)
        {
            // The out value is set on every path, including those that return null.
            x86BitBridge = false; // Explicitly set default value.
            // In a 64-bit host, a WOW64 target is a 32-bit process. In that case a bridge is
            // needed and the target is x86.
            if(IntPtr.Size == 8) // running as 64 Bit process.
            {
                // This is null when the target cannot be opened or queried.
                var running64 = IsWow64Process(procId);
                if(running64 != null)
                {
                    x86BitBridge = running64.Value;
                    // A true result means the target runs under WOW64, so its bitness differs from
                    // this 64-bit host.
                    return running64.Value; // 64bit exe but different host PC process architecture.
                }
            }
            else if(IsWow64Process(null)==true) // running as 32 Bit process on 64 bit machine
            {
                // A 32-bit host under WOW64 matches only WOW64 targets, so a non-WOW64 target
                // needs a bridge.
                var running32 = IsWow64Process(procId);
                if(running32 != null)
                    return !running32.Value;
            }
            else
                return false;

            // This is reached when the target's bitness could not be determined.
            return null;
        }

        /// <summary>
        /// Determines whether the process with <paramref name="processId"/>
        /// runs under WOW64.
        /// </summary>
        /// <param name="processId">The unique ID of the process for which to check,
        /// <see langword="null"/> for the current process.</param>
        /// <returns>
        /// <see langword="true"/> if the process with
        /// <paramref name="processId"/> runs under WOW64, otherwise <see langword="false"/>.
        /// <see langword="null"/> if OS doesn't support 64 bit process
        /// or in case of an error.
        /// </returns>
        public static bool? IsWow64Process(uint? processId)
        {
            // Only QueryInformation access is requested, because nothing more is needed to ask
            // about WOW64. The handle is disposed when the block ends.
            using(var process = processId.HasValue ? NativeMethods
                                                         .OpenProcess(ProcessAccessFlags
                                                                          .QueryInformation,
                                                                      false,
                                                                      processId.Value) : NativeMethods
                                                                                              .GetCurrentProcess())
            {
                // This is false if the handle is invalid or the call fails, and the method then
                // falls through to null.
                if(NativeMethods.IsWow64Process(process,
                                                out var result))
                    return result;
            }

            // Null means the answer is unknown. Callers must not treat it as false.
            return null; // can't detect it, most likely 32 Bit OS.
        }

        /// <summary>
        /// Allocates memory in a remote process.
        /// </summary>
        /// <param name="process">
        /// Process handle where the memory should be allocated.
        /// </param>
        /// <param name="len">
        /// The amount of memory to allocate in bytes.
        /// </param>
        /// <returns>
        /// Pointer to the allocated memory. Use <see cref="FreeProcessMemory"/> to
        /// free the memory when it is not needed anymore.
        /// <see cref="IntPtr.Zero"/>, if the <paramref name="process"/> handle is invalid or
        /// if memory could not get allocated.
        /// </returns>
        public static IntPtr AllocProcessMemory(SafeWaitHandle process,
                                                UIntPtr len)
        {
            // A closed or invalid handle returns Zero without calling the API, the same result as
            // a failed allocation.
            if(process == null
               || process.IsInvalid
               || process.IsClosed)
                return IntPtr.Zero;

            // Reserve and Commit are combined so the pages can be used at once. The address is
            // chosen by the system.
            return NativeMethods
                .VirtualAllocEx(process.DangerousGetHandle(),
                                IntPtr.Zero,
                                len,
                                AllocationType.Commit
                                | AllocationType.Reserve,
                                MemoryProtection.ReadWrite);
        }

        /// <summary>
        /// Frees memory in an external process.
        /// </summary>
        /// <param name="process">
        /// Handle to the <paramref name="process"/> where the memory is
        /// allocated.
        /// </param>
        /// <param name="memory">
        /// Pointer to the memory which should be freed.
        /// </param>
        public static void FreeProcessMemory(SafeWaitHandle process,
                                             IntPtr memory)
        {
            // With Release, the size must be zero, and memory must be an address returned by
            // AllocProcessMemory.
            NativeMethods.VirtualFreeEx(process.DangerousGetHandle(),
                                        memory,
                                        UIntPtr.Zero,
                                        FreeType.Release);
        }

        /// <summary>
        /// Performs an array read on <paramref name="proc"/> at the specified offset.
        /// </summary>
        /// <param name="proc">
        /// The remote process to read from.
        /// </param>
        /// <param name="remoteBuffer">
        /// Offset from where to start reading in the remote process.
        /// </param>
        /// <param name="itemCount">
        /// Number of items to read.
        /// </param>
        /// <typeparam name="T">
        /// Type of the objects to read.
        /// </typeparam>
        /// <returns>
        /// Read array else <see langword="null"/>.
        /// </returns>
        public static T[] ReadArrayFromProcessMemory<T>(SafeWaitHandle proc,
                                                        IntPtr remoteBuffer,
                                                        int itemCount)
            where T : struct
        {
            // itemCount is the number of elements, not bytes. A zero count gives an empty array
            // and a zero-length read.
            var array = new T[itemCount];
            // The byte count is itemCount times the marshalled size, for example 10 items of 8
            // bytes is 80 bytes. A large product overflows the int before the cast.
            var size = new UIntPtr((uint) (itemCount * Marshal.SizeOf(typeof(T))));
            // The array is pinned so the native read writes into a fixed address while the GC
            // runs.
            var pinHandle = GCHandle.Alloc(array,
                                           GCHandleType.Pinned);
            // The result is returned only if the whole range was read. A partial read is reported
            // as null.
            try
            {
                if(NativeMethods.ReadProcessMemory(proc.DangerousGetHandle(),
                                                   remoteBuffer,
                                                   pinHandle.AddrOfPinnedObject(),
                                                   size,
                                                   out var bytesRead))
                 if(bytesRead == size)
                  return array;
            }
            finally
            {
                // The pin is released on every path, including exceptions from the read.
                pinHandle.Free();
            }

            // Null means the read failed or was short.
            return null;
        }

        /// <summary>
        /// Writes a byte array in a remote process.
        /// </summary>
        /// <param name="proc">
        /// The remote process to write to.
        /// </param>
        /// <param name="remoteBuffer">
        /// Offset from where to start writing in the remote process.
        /// </param>
        /// <param name="buffer">
        /// The byte array to write. The memory for this byte array will get
        /// pinned otherwise writing the data might corrupt memory due to the
        /// data get moved when the Garbage Collector feels fit for that.
        /// </param>
        /// <returns>
        /// <see langword="true"/> if the
        /// <paramref name="buffer"/> was successfully written to
        /// <paramref name="remoteBuffer"/> otherwise <see langword="false"/>.
        /// </returns>
        public static bool WriteToProcessMemory(SafeWaitHandle proc,
                                                IntPtr remoteBuffer,
                                                byte[] buffer)
        {
            // The buffer is pinned for the duration of the write so its address cannot move.
            var pinHandle = GCHandle.Alloc(buffer,
                                           GCHandleType.Pinned);
            try
            {
                // The write counts as successful only when every byte of the buffer was written.
                var bytesToWrite = new UIntPtr((uint) buffer.Length);
                return NativeMethods.WriteProcessMemory(proc.DangerousGetHandle(),
                                                        remoteBuffer,
                                                        pinHandle.AddrOfPinnedObject(),
                                                        bytesToWrite,
                                                        out var bytesWritten)
                       && bytesWritten == bytesToWrite;
            }
            finally
            {
                // The pin is released even if the write throws.
                pinHandle.Free();
            }
        }

        /// <summary>
        /// Writes a value in a remote process.
        /// in a remote process to an external <paramref name="remoteBuffer"/>.
        /// </summary>
        /// <param name="proc">The remote process to write to.</param>
        /// <param name="remoteBuffer">
        /// Offset from where to start writing in the remote process.
        /// </param>
        /// <param name="value">The value to write. The memory for this value will get
        /// pinned otherwise writing the data might corrupt memory due to the data get
        /// moved when the Garbage Collector feels fit for that.</param>
        /// <typeparam name="T">
        /// The type of the <paramref name="value"/> to write.
        /// </typeparam>
        /// <returns>
        /// <see langword="true"/> if the
        /// <paramref name="value"/> was successfully written to
        /// <paramref name="remoteBuffer"/> otherwise <see langword="false"/>.
        /// </returns>
        public static bool WriteToProcessMemory<T>(SafeWaitHandle proc,
                                                   IntPtr remoteBuffer,
                                                   T value)
            where T : struct
        {
            // Pinning a struct boxes a copy, so the bytes written come from that copy and later
            // changes to value have no effect.
            var pinHandle = GCHandle.Alloc(value,
                                           GCHandleType.Pinned);
            try
            {
                // The number of bytes written is the marshalled size of T, not its managed size.
                var bytesToWrite = new UIntPtr((uint) Marshal.SizeOf(typeof(T)));
                return NativeMethods.WriteProcessMemory(proc.DangerousGetHandle(),
                                                        remoteBuffer,
                                                        pinHandle.AddrOfPinnedObject(),
                                                        bytesToWrite,
                                                        out var bytesWritten)
                       && bytesWritten == bytesToWrite;
            }
            finally
            {
                // The pinned handle on the boxed copy is released here.
                pinHandle.Free();
            }
        }

        /// <summary>
        /// This returns the full image path of the process, growing the buffer until it fits.
        /// Anything but insufficient buffer throws Win32Exception.
        /// </summary>
        public static string QueryFullProcessImageName(SafeHandle hProcess,
                                                       QueryFullProcessImageNameFlags dwFlags)
        {
            // The capacity tries 1024 and then 8192 characters. 65536 is reached only if the API
            // enlarges capacity, because the API also writes the used length into it.
            for(uint capacity = 1024; capacity <= 65536; capacity *= 8)
            {
                // The StringBuilder is recreated at the current capacity for each attempt.
                var sb = new StringBuilder((int) capacity);
                var ret = NativeMethods
                    .QueryFullProcessImageName(hProcess,
                                               dwFlags,
                                               sb,
                                               ref capacity);
                // The last error is read right after the call, before any other call can overwrite
                // it.
                var err = Marshal.GetLastWin32Error();
                if(ret)
                {
                    // On success, capacity holds the number of characters written, so the string
                    // is trimmed to that length.
                    sb.Length = (int) capacity;
                    return sb.ToString();
                }

                if(err != ERROR_INSUFFICIENT_BUFFER)
                    throw new Win32Exception();
            }

            // This shouldn't happen but while the compiler doesn't know...
            throw new Win32Exception();
        }

        /// <summary>
        /// Closes the connection associated with the specified entry in the TCP table on the
        /// local computer.
        /// </summary>
        /// <param name="entry">
        /// A pointer to a MIB_TCPROW_OWNER_PID structure that specifies to the
        /// TCP connection to close. The function sets the TCP connection's state
        /// to MIB_TCP_STATE.MIB_TCP_STATE_DELETE_TCB, which closes the connection.
        /// WARNING: At present, MIB_TCP_STATE_DELETE_TCB is the only state you can set.
        /// </param>
        /// <returns><see langword="true"/> if the entry gets removed otherwise <see langword="false"/>.</returns>
        /// <remarks>
        /// This function supports both IPv4 and IPv6 connections.
        /// Windows Server 2003 and Windows XP:  Support for this function and the
        /// MIB_TCP_STATE_DELETE_TCB flag differs depending on whether the code is
        /// being built as a 32-bit application or as a 64-bit application. If the
        /// code is compiled as a 32-bit application:
        /// MIB_TCP_STATE_DELETE_TCB is supported on Windows XP with SP1, Windows XP with
        /// SP2, and Windows Server 2003 with SP1.
        /// MIB_TCP_STATE_DELETE_TCB is not supported on Windows XP with no SP or
        /// Windows Server 2003 with no SP.
        /// If the code is compiled as a 64-bit application, SetTcpEntry and
        /// MIB_TCP_STATE_DELETE_TCB are supported on Windows XP x64 Edition and
        /// Windows Server 2003.
        /// </remarks>
        public static bool TryDeleteTcpEntry(MIB_TCPROW_OWNER_PID entry)
        {
            // entry is a copy, so setting the delete state does not change the caller's row.
            entry.state = MIB_TCP_STATE.MIB_TCP_STATE_DELETE_TCB;
            // SetTcpEntry takes a pointer to the row, so the struct is marshalled into unmanaged
            // memory first.
            var res = NativeMethods.SetTcpEntry(GetPtrToNewObject(entry));
            // Zero means success, as with other IP Helper calls.
            return res == 0;
        }

        /// <summary>
        /// This allocates COM task memory and copies the structure into it. The caller owns the
        /// returned block.
        /// </summary>
        private static IntPtr GetPtrToNewObject(object obj)
        {
            var ret = Marshal.AllocCoTaskMem(Marshal.SizeOf(obj));
            Marshal.StructureToPtr(obj,
                                   ret,
                                   false);
            return ret;
        }

        /// <summary>
        /// This detects whether the IP Helper export exists by calling it once. Only a missing DLL
        /// counts as unsupported.
        /// </summary>
        internal static bool SupportsGetExtendedTcpTable()
        {
            try
            {
                GetExtendedTcpTable(true,
                                    TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_CONNECTIONS);
                return true;
            }
            catch(DllNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// The default overload returns listening sockets only.
        /// </summary>
        public static MIB_TCPROW_OWNER_PID[] GetExtendedTcpTable(bool sorted)
        {
            return GetExtendedTcpTable(sorted,
                                       TCP_TABLE_CLASS.TCP_TABLE_OWNER_PID_LISTENER);
        }

        /// <summary>
        /// The result is IPv4 only, and an empty array means the call failed or there are no rows.
        /// </summary>
        public static MIB_TCPROW_OWNER_PID[] GetExtendedTcpTable(bool sorted,
                                                                 TCP_TABLE_CLASS tableClass)
        {
            MIB_TCPROW_OWNER_PID[] tTable;
            // The value 2 is AF_INET, so only IPv4 rows are returned.
            uint af = 2; // AF_INET
            // The first call uses a null buffer and a size of 0 to learn the required size through
            // buffSize.
            var buffSize = 0;

            // determine size of table
            var ret = NativeMethods.GetExtendedTcpTable(IntPtr.Zero,
                                                        ref buffSize,
                                                        sorted,
                                                        af,
                                                        tableClass,
                                                        0);
            // A zero result with no buffer can only mean there are no entries.
            if(ret == 0)
                return new MIB_TCPROW_OWNER_PID[0];

            var buffTable = IntPtr.Zero;
            try
            {
                // The table may grow between the two calls. In that case the second call fails and
                // an empty array is returned.
                buffTable = Marshal.AllocHGlobal(buffSize);
                // The second call always requests a sorted table, whatever sorted was.
                ret = NativeMethods.GetExtendedTcpTable(buffTable,
                                                        ref buffSize,
                                                        true,
                                                        af,
                                                        tableClass,
                                                        0);
                if(ret == 0)
                {
                    // Only the entry count is read from the header. The rows follow right after
                    // it.
                    var tab = (MIB_TCPTABLE_OWNER_PID) Marshal
                                                           .PtrToStructure(buffTable,
                                                                           typeof(MIB_TCPTABLE_OWNER_PID));
                    // The first row starts right after the 4-byte dwNumEntries field.
                    var rowPtr = (IntPtr) ((long) buffTable
                                           + Marshal
                                               .SizeOf(tab
                                                           .dwNumEntries));

                    tTable = new MIB_TCPROW_OWNER_PID[tab.dwNumEntries];

                    for(var i = 0; i < tab.dwNumEntries; i++)
                    {
                        var tcpRow = (MIB_TCPROW_OWNER_PID) Marshal
                                                                .PtrToStructure(rowPtr,
                                                                                typeof(MIB_TCPROW_OWNER_PID));
                        tTable[i] = tcpRow;
                        // The pointer moves forward by the marshalled size of one row for each
                        // entry.
                        rowPtr = (IntPtr) ((long) rowPtr
                                           + Marshal.SizeOf(tcpRow));
                    }
                }
                else
                    return new MIB_TCPROW_OWNER_PID[0];
            }
            finally
            {
                // The buffer is freed whether the copy succeeded or threw.
                if(buffTable != IntPtr.Zero)
                    Marshal.FreeHGlobal(buffTable);
            }

            return tTable;
        }

        /// <summary>
        /// Get the name of the path the <paramref name="hModule" /> module.
        /// </summary>
        /// <param name="hModule">Module handle.</param>
        /// <returns>The path.</returns>
        public static string GetModuleFileName(IntPtr hModule)
        {
            // A path longer than 512 characters is truncated by the API, and the result is not
            // checked.
            var sb = new StringBuilder(512);
            NativeMethods.GetModuleFileName(hModule,
                                            sb,
                                            sb.Capacity);
            return sb.ToString();
        }

        /// <summary>
        /// Sets extended-window style parameters.
        /// </summary>
        /// <param name="hWnd">Window handle.</param>
        /// <param name="nIndex">Offset of the value to be set.</param>
        /// <param name="dwNewLong">New value of window style.</param>
        /// <returns>
        /// If the function succeeds, the return value is the previous value
        /// of the specified offset. <see cref="IntPtr.Zero" /> if the function fails.
        /// </returns>
        public static IntPtr SetWindowLongPtr(IntPtr hWnd,
                                              int nIndex,
                                              IntPtr dwNewLong)
        {
            // On 32-bit processes SetWindowLongPtr is only a macro, so the 32-bit export is called
            // and the value is narrowed to int.
            if(IntPtr.Size == 8)
                return NativeMethods.SetWindowLongPtr64(hWnd,
                                                        nIndex,
                                                        dwNewLong);
            else
                return new IntPtr(NativeMethods
                                      .SetWindowLong32(hWnd,
                                                       nIndex,
                                                       dwNewLong.ToInt32()));
        }

        /// <summary>
        /// Retrieves information about the specified window.
        /// </summary>
        /// <param name="hWnd">Window handle.</param>
        /// <param name="nIndex">Window index for which information
        /// shall be returned.</param>
        /// <returns>
        /// If the function succeeds, the return value is the requested
        /// value. <see cref="IntPtr.Zero" /> if the function fails.
        /// </returns>
        public static IntPtr GetWindowLongPtr(IntPtr hWnd,
                                              WindowLongFlags nIndex)
        {
            // The 32-bit path calls the non-Ptr export and widens its result.
            if(IntPtr.Size == 8)
                return NativeMethods.GetWindowLongPtr64(hWnd,
                                                        nIndex);
            else
                return new IntPtr(NativeMethods
                                      .GetWindowLongPtr32(hWnd,
                                                          nIndex));
        }

        /// <summary>
        /// Retrieves the window's style.
        /// </summary>
        /// <param name="hWnd">Window handle.</param>
        /// <returns>Window style</returns>
        public static WindowStyles GetWindowStyle(IntPtr hWnd)
        {
            // The style is an int, so ToInt64 is used to cast it to the flags enum on both
            // bitnesses.
            return (WindowStyles) GetWindowLongPtr(hWnd,
                                                   WindowLongFlags.GWL_STYLE)
                .ToInt64();
        }

        /// <summary>
        /// Retrieves the window's extended style.
        /// </summary>
        /// <param name="hWnd">Window handle.</param>
        /// <returns>Window style</returns>
        public static WindowStylesEx GetWindowExtendedStyle(IntPtr hWnd)
        {
            return (WindowStylesEx) GetWindowLongPtr(hWnd,
                                                     WindowLongFlags.GWL_EXSTYLE)
                .ToInt64();
        }

        /// <summary>
        /// Retrieves the classname of the window.
        /// </summary>
        /// <param name="hWnd">Window handle.</param>
        /// <returns>The window's class name.</returns>
        public static string GetClassName(IntPtr hWnd)
        {
            // The buffer doubles from 256 up to just under 8192 characters. If it is never large
            // enough, the result is null.
            var bufferSize = 256;
            const int maxSize = 1024 * 8;

            while(bufferSize < maxSize)
            {
                var sb = new StringBuilder(bufferSize);

                var length = NativeMethods.GetClassName(hWnd,
                                                        sb,
                                                        sb.Capacity);

                // Zero means failure or an invalid handle, and it is reported as null.
                if(length == 0)
                    return null;

                // A length of capacity - 1 may mean the name was cut off, so the buffer is doubled
                // and the call retried.
                if(length != sb.Capacity - 1)
                {
                    sb.Length = length;
                    return sb.ToString();
                }

                bufferSize *= 2;
            }

            return null;
        }

        /// <summary>
        /// Brings the given hWnd to the foreground. In case of a browser window
        /// the Ranorex child window of the tooltip should be passed.
        /// </summary>
        /// <param name="hWnd">hWnd of the window/control.</param>
        /// <returns><see langword="true"/> if the window is foreground.</returns>
        public static bool BringToForeground(IntPtr hWnd)
        {
            // Styles and class name are read once, before any change to the window, and used for
            // every decision below.
            var windowStyle = GetWindowStyle(hWnd);
            var exStyle = GetWindowExtendedStyle(hWnd);
            var className = GetClassName(hWnd);

            // An MDI child is activated through its MDI client parent instead of
            // SetForegroundWindow.
            if((exStyle & WindowStylesEx.WS_EX_MDICHILD) != 0)
            {
                var childHandle = hWnd;
                var parentHandle = NativeMethods.GetParent(childHandle);

                // This is the value of the WM_MDIACTIVATE message.
                const uint WM_MDIACTIVATE = 0x222;

                if(parentHandle != IntPtr.Zero)
                {
                    var dwResult = IntPtr.Zero;
                    var result = NativeMethods
                        .SendMessageTimeout(parentHandle,
                                            WM_MDIACTIVATE,
                                            childHandle,
                                            IntPtr.Zero,
                                            SendMessageTimeoutFlags.SMTO_ABORTIFHUNG,
                                            WINAPI_MSG_TIMEOUT,
                                            out dwResult);

                    // It returns true only if the message was delivered before the timeout and the
                    // parent returned zero, meaning it processed the message. Otherwise it falls
                    // through to the top-level path.
                    if(result != IntPtr.Zero && dwResult == IntPtr.Zero)
                        return true;
                }
            }
                     else if((windowStyle & WindowStyles.WS_CHILD) != 0
                             && className != "DockingView")
                         return false;

            // A minimized window is restored first, so the later steps act on a visible window.
            if(NativeMethods.IsIconic(hWnd))
             // Restore minimized window.
                NativeMethods.ShowWindow(hWnd,
                                         ShowWindowCommands.Restore);

            // Plain popups and menu or dropdown classes count as foreground without further calls,
            // since activating them is not attempted.
            if((windowStyle & WindowStyles.WS_POPUP) == WindowStyles.WS_POPUP
               && (windowStyle & WindowStyles.WS_POPUPWINDOW)
               != WindowStyles.WS_POPUPWINDOW
               || className == "MenuSite" || className == "#32768"
               || className == "BaseBar" || className == "ComboLBox"
               || className == "Auto-Suggest Dropdown")
                return true;

            // DockingView children cannot be made foreground, so they are only raised to the top
            // of the Z order.
            if(className == "DockingView")
            {
                NativeMethods.SetWindowPos(hWnd,
                                           NativeMethods.HWND_TOP,
                                           0,
                                           0,
                                           0,
                                           0,
                                           SetWindowPosFlags.IgnoreMove
                                           | SetWindowPosFlags
                                                 .IgnoreResize);
                return true;
            }

            // If the window is already foreground, SetForegroundWindow is skipped, because that
            // call can fail under the system's foreground rules.
            return NativeMethods.GetForegroundWindow() == hWnd
                   || NativeMethods.SetForegroundWindow(hWnd);
        }

        /// <summary>
        /// Gets the list of child windows.
        /// </summary>
        /// <param name="parent">Parent window.</param>
        /// <returns>List of child windows.</returns>
        public static List<IntPtr> GetChildWindows(IntPtr parent)
        {
            // The list is handed to the callback through a GCHandle, because a managed object
            // cannot be passed as a native pointer.
            var result = new List<IntPtr>();
            // The handle is normal (not pinned) and only lets EnumWindow recover the list from the
            // lParam.
            var listHandle = GCHandle.Alloc(result);
            try
            {
                // The delegate stays referenced in this scope, so it is not collected during the
                // synchronous enumeration.
                var childProc = new NativeMethods.EnumWindowProc(EnumWindow);
                NativeMethods.EnumChildWindows(parent,
                                               childProc,
                                               GCHandle.ToIntPtr(listHandle));
            }
            finally
            {
                // The handle is freed even if enumeration throws.
                if(listHandle.IsAllocated)
                    listHandle.Free();
            }

            return result;
        }

        /// <summary>
        /// Gets the deepest window at the given coordinates by using WindowFromPointEx.
        /// </summary>
        /// <param name="point">Screen coordinates.</param>
        /// <param name="parent">Parent window.</param>
        /// <param name="withWorkaround">
        /// Workaround if glass is enabled and mouse hits standard parent window:
        /// glass window will be a child window.
        /// </param>
        public static IntPtr WindowFromPoint(Point point,
                                             IntPtr parent,
                                             bool withWorkaround)
        {
            // A zero parent means the search starts at the desktop window.
            var result = WindowFromPointExNative(point,
                                                 parent != IntPtr.Zero
                                                     ? parent : NativeMethods
                                                               .GetDesktopWindow());
            if(!withWorkaround)
                return result;

            // check if hWnd and its parent are windows; will be false for the tooltip window directly:
            var style = (int) GetWindowLongPtr(result,
                                               WindowLongFlags.GWL_STYLE);

            // For a top-level window, the found window is returned as is.
            if((style & (int) WindowStyles.WS_CHILD) == 0)
                return result;

            var exStyle = (int) GetWindowLongPtr(result,
                                                 WindowLongFlags.GWL_EXSTYLE);

            // MDI children are returned unchanged.
            if((exStyle & (int) WindowStylesEx.WS_EX_MDICHILD) != 0)
                return result;

            var parentWindow = NativeMethods
                .GetAncestor(result,
                             GetAncestorFlags.GetParent);

            // With no parent, or only the desktop as parent, there are no siblings to search.
            if(parentWindow == IntPtr.Zero)
                return result;

            if(parentWindow == NativeMethods.GetDesktopWindow())
                return result;

            // For each visible direct child of the parent that contains the point, the
            // smallest-area one wins. bestValue starts at the maximum, so the first hit is always
            // taken.
            var state = new FromPointHelper
            {
                parentWindow = parentWindow,
                bestValue = int.MaxValue,
                bestWindow = IntPtr.Zero,
                location = point
            };

            NativeMethods.EnumChildWindows(parentWindow,
                                           (hwnd,
                                            param) =>
                                           {
                                               // Only direct children count, because
                                               // EnumChildWindows also visits deeper descendants.
                                               if(NativeMethods
                                                      .GetAncestor(hwnd,
                                                                   GetAncestorFlags
                                                                       .GetParent)
                                                  != state.parentWindow)
                                                   return true;

                                               // 0x10000000 is the WS_VISIBLE bit, so hidden
                                               // windows are skipped.
                                               if(((int)
                                                   GetWindowLongPtr(hwnd,
                                                                    WindowLongFlags
                                                                        .GWL_STYLE)
                                                   & 0x10000000) == 0)
                                                   return true;

                                               NativeMethods.GetWindowRect(hwnd,
                                                                           out var rect);

                                               var p = state.location;

                                               // The edges are inclusive on all four sides, so a
                                               // point on the right or bottom edge also counts as a
                                               // hit.
                                               if(p.X >= rect.Left
                                                  && p.X <= rect.Right
                                                  && p.Y >= rect.Top
                                                  && p.Y <= rect.Bottom)
                                               {
                                                   // The area decides the match. For example, a 100×50
                                                   // rectangle (5000) beats a 200×100 one (20000).
                                                   var size = (rect.Right
                                                               - rect.Left)
                                                              * (rect.Bottom
                                                                 - rect.Top);

                                                   if(size < state.bestValue)
                                                   {
                                                       state.bestValue = size;
                                                       state.bestWindow = hwnd;
                                                   }
                                               }

                                               return true;
                                           },
                                           IntPtr.Zero);

            // If no sibling matched, the original hit is kept.
            if(state.bestWindow == IntPtr.Zero)
                return result;

            return state.bestWindow;
        }

        /// <summary>
        /// This walks down from parent, one level per ChildWindowFromPointEx call, until no deeper
        /// child contains the point.
        /// </summary>
        private static IntPtr WindowFromPointExNative(Point point,
                                                      IntPtr parent)
        {
            var deepestChildHwnd = IntPtr.Zero;

            // The result stays Zero if parent has no child at the point.
            var child = parent;
            do
            {
                parent = child;
                var p = point;
                // ChildWindowFromPointEx expects client coordinates of the current parent, so the
                // point is converted again at each level.
                NativeMethods.ScreenToClient(parent,
                                             ref p);
                child = NativeMethods
                    .ChildWindowFromPointEx(parent,
                                            p,
                                            WindowFromPointFlags.CWP_SKIPINVISIBLE
                                            | WindowFromPointFlags
                                                  .CWP_SKIPTRANSPARENT);
                // This remembers the last non-zero child. The loop ends when the call returns zero
                // or the parent itself.
                if(child != IntPtr.Zero)
                    deepestChildHwnd = child;
            }
            while(child != IntPtr.Zero && child != parent);

            return deepestChildHwnd;
        }

        private static bool EnumWindow(IntPtr handle,
                                       IntPtr pointer)
        {
            // The pointer must come from GCHandle.ToIntPtr over a List<IntPtr>, as set up in
            // GetChildWindows.
            var gch = GCHandle.FromIntPtr(pointer);
            if(!(gch.Target is List<IntPtr> list))
                throw new
                    InvalidCastException("GCHandle Target could not be cast as List<IntPtr>");

            list.Add(handle);
            // Returning true keeps the enumeration going over all children.
            return true;
        }
    }
}
