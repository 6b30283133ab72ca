using System;
using System.Diagnostics.CodeAnalysis;

namespace Ranorex.Libs.WinApi
{
    /// <summary>
    /// Class SearchData.
    /// </summary>
    public class SearchData
    {
        /// <summary>The wndclass</summary>
        public string Wndclass;
        /// <summary>The title</summary>
        public string Title;
        /// <summary>The window handle</summary>
        [SuppressMessage ("Microsoft.Security",
                          "CA2111:PointersShouldNotBeVisible")]
        public IntPtr hWnd = IntPtr.Zero;
    }
}
