using System.Runtime.InteropServices;

namespace Ranorex.Libs.WinApi
{
    /// <summary>
    /// Header of the TCP table buffer; the rows follow right after the entry count.
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    struct MIB_TCPTABLE_OWNER_PID
    {
        public uint dwNumEntries;
    }
}
