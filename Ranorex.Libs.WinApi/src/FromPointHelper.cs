using System;
using System.Drawing;

namespace Ranorex.Libs.WinApi
{
    /// <summary>
    /// Struct FromPointHelper.
    /// </summary>
    public struct FromPointHelper
    {
        /// <summary>The parent window</summary>
        public IntPtr parentWindow;
        /// <summary>The location</summary>
        public Point location;
        /// <summary>The best value</summary>
        public long bestValue;
        /// <summary>The best window</summary>
        public IntPtr bestWindow;
    }
}
