using System;
using Ranorex.Libs.WinApi;

namespace Ranorex.Core.WinApi
{
    /// <summary>
    /// Message and icon functions the plug-ins use.
    /// </summary>
    internal static partial class Win32
    {
        const uint WM_NULL = 0x0000;
        const uint MessageProcessingTimeout = 1000;

        /// <summary>
        /// True when the window's thread answers a message within a second (the window is not hung).
        /// </summary>
        public static bool IsWindowProcessingMessages(IntPtr hWnd)
        {
            IntPtr result;
            return NativeMethods.SendMessageTimeout(hWnd, WM_NULL, IntPtr.Zero, IntPtr.Zero,
                SendMessageTimeoutFlags.SMTO_ABORTIFHUNG, MessageProcessingTimeout, out result) != IntPtr.Zero;
        }

        /// <summary>
        /// Destroys an icon handle.
        /// </summary>
        public static bool DestroyIconHandle(IntPtr hIcon)
        {
            return NativeMethods.DestroyIcon(hIcon);
        }
    }
}
