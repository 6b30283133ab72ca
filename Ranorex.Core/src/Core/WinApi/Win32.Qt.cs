using Ranorex.Libs.WinApi;

namespace Ranorex.Core.WinApi
{
    internal static partial class Win32
    {
        /// <summary>The extended style of tool windows (floating toolbars, tool dialogs).</summary>
        public const WindowStylesEx WS_EX_TOOLWINDOW = WindowStylesEx.WS_EX_TOOLWINDOW;
    }
}
