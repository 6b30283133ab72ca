using System;
using System.Runtime.InteropServices;

namespace Ranorex.Core.License {
    /// <summary>
    /// The native methods for RgRemoteLicense so it's possible to find out if the last method is a foreground window.
    /// And if the workstation is idle.
    /// </summary>
    internal static class NativeMethods {
        /// <summary>
        /// Native invocation GetForegroundWindow
        /// </summary>
        /// <returns>active window pointer</returns>
        [DllImport("user32.dll")]
        public static extern IntPtr GetForegroundWindow();

        /// <summary>
        /// Struct that defines the last input. 
        /// </summary>
        public struct LastInputInfo {
            /// <summary>
            /// Size of this object
            /// </summary>
            public uint CbSize;

            /// <summary>
            /// Tick count of the last input.
            /// </summary>
            public int DwTime;
        } //LastInputInfo

        /// <summary>
        /// The native invocation of GetLastInputInfo.
        /// </summary>
        /// <param name="plii">latest input</param>
        /// <returns>flag to see if it could acquire the struct or not</returns>
        [DllImport("user32.dll")]
        public static extern bool GetLastInputInfo(ref LastInputInfo plii);

        /// <summary>
        /// Method to detect if screen saver is active.
        /// </summary>
        /// <param name="uAction">SPI_GETSCREENSAVERRUNNING</param>
        /// <param name="uParam">0</param>
        /// <param name="lpvParam">true if success and in out param</param>
        /// <param name="flags">0</param>
        /// <returns>flag if read operation was successful</returns>
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        public static extern bool SystemParametersInfo(int uAction, int uParam, ref bool lpvParam, int flags);
    }    //NativeMethods
}  //Ranorex.Core.License
