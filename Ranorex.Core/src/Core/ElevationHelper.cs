/*
 * Determines whether another process runs with an elevated token by opening the process, opening
 * its token for query and reading the token's elevation value through Win32 calls. The answer
 * comes back through out parameters, while the return value says whether the query itself
 * succeeded.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace Ranorex.Core
{
    public static class ElevationHelper
    {
        const uint TOKEN_QUERY = 0x0008;
        const uint PROCESS_QUERY_INFORMATION = 0x0400;
        const uint PROCESS_QUERY_LIMITED_INFORMATION = 0x1000;
        /// <summary>
        /// Value of the TokenElevation entry in the Win32 TOKEN_INFORMATION_CLASS enumeration.
        /// </summary>
        const int TokenElevation = 20;

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern IntPtr OpenProcess(uint dwDesiredAccess, bool bInheritHandle, int dwProcessId);

        [DllImport("kernel32.dll", SetLastError = true)]
        static extern bool CloseHandle(IntPtr hObject);

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern bool OpenProcessToken(
            IntPtr ProcessHandle,
            uint DesiredAccess,
            out IntPtr TokenHandle);

        [DllImport("advapi32.dll", SetLastError = true)]
        static extern bool GetTokenInformation(
            IntPtr TokenHandle,
            int TokenInformationClass,
            out int TokenInformation,
            int TokenInformationLength,
            out int ReturnLength);

        /// <summary>
        /// Returns true only when the token was read, and isElevated then holds the answer. On
        /// false, isElevated stays false and error names the failing step, so callers must check
        /// the return value before using isElevated.
        /// </summary>
        public static bool IsProcessElevated(Process process, out bool isElevated, out string error)
        {
            isElevated = false;
            error = null;

            if (process == null)
            {
                error = "process is null";
                return false;
            }
            
            IntPtr procHandle = IntPtr.Zero;
            IntPtr tokenHandle = IntPtr.Zero;

            try
            {
                // Limited query access is tried first, and full query access is the fallback when
                // that open fails.
                procHandle = OpenProcess(PROCESS_QUERY_LIMITED_INFORMATION, false, process.Id);

                if (procHandle == IntPtr.Zero)
                {
                    procHandle = OpenProcess(PROCESS_QUERY_INFORMATION, false, process.Id);
                    if (procHandle == IntPtr.Zero)
                    {
                        // GetLastWin32Error returns the failing call's code because the imports
                        // set SetLastError.
                        var lastErr = Marshal.GetLastWin32Error();
                        error = $"OpenProcess failed (pid={process.Id}) error={lastErr}";
                        return false;
                    }
                }

                if (!OpenProcessToken(procHandle, TOKEN_QUERY, out tokenHandle))
                {
                    var lastErr = Marshal.GetLastWin32Error();
                    error = $"OpenProcessToken failed (pid={process.Id}) error={lastErr}";
                    return false;
                }

                int elevationValue = 0;
                int returnLen = 0;

                // The elevation information is a single DWORD, so one int of sizeof(int) bytes
                // receives it.
                if (!GetTokenInformation(tokenHandle, TokenElevation, out elevationValue, sizeof(int), out returnLen))
                {
                    var lastErr = Marshal.GetLastWin32Error();
                    error = $"GetTokenInformation failed error={lastErr}";
                    return false;
                }

                // TokenElevation != 0 means the process token is elevated
                isElevated = elevationValue != 0;
                return true;
            }
            catch (Exception ex)
            {
                error = ex.Message;
                return false;
            }
            finally
            {
                // Both handles are released on every path, including early returns and exceptions.
                if (tokenHandle != IntPtr.Zero) CloseHandle(tokenHandle);
                if (procHandle != IntPtr.Zero) CloseHandle(procHandle);
            }
        }
    }
}
