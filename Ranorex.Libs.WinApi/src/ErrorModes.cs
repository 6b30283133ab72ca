using System;

namespace Ranorex.Libs.WinApi
{
    /// <summary>
    /// Modes to handle critical errors.
    /// </summary>
    [Flags]
    public enum ErrorModes : uint
    {
        /// <summary>
        /// These flags can be combined. Zero keeps the system default behavior.
        /// </summary>
        SYSTEM_DEFAULT = 0x0000,
        SEM_FAILCRITICALERRORS = 0x0001,
        SEM_NOALIGNMENTFAULTEXCEPT = 0x0004,
        SEM_NOGPFAULTERRORBOX = 0x0002,
        SEM_NOOPENFILEERRORBOX = 0x8000
    }
}
