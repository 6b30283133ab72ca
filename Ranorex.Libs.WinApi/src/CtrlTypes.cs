using System;

namespace Ranorex.Libs.WinApi
{
    /// <summary>
    /// Callback for ConsoleCtrl signal handling
    /// </summary>
    delegate bool ConsoleCtrlDelegate(CtrlTypes CtrlType);

    /// <summary>
    /// Console signal types
    /// </summary>
    enum CtrlTypes : uint
    {
        /// <summary>
        /// None is not a system signal, so its value lies outside the range of real control types.
        /// </summary>
        None = 0xffff,
        /// <summary>
        /// The values match the system console control event codes. 3 and 4 are unused.
        /// </summary>
        CtrlC = 0,
        CtrlBreak = 1,
        Close = 2,
        LogOff = 5,
        Shutdown = 6
    }
}
