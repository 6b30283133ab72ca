using System.Runtime.InteropServices;

namespace Ranorex.Tools.Services
{
    /// <summary>
    /// The window's placement as the Windows placement calls read and write it: length, flags, show state, the
    /// minimized and maximized positions and the normal bounds (left, top, right, bottom).
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    internal struct WindowPlacementStruct
    {
        public int length;
        public int flags;
        public int showCmd;
        public int minPositionX;
        public int minPositionY;
        public int maxPositionX;
        public int maxPositionY;
        public int normalLeft;
        public int normalTop;
        public int normalRight;
        public int normalBottom;
    }
}
