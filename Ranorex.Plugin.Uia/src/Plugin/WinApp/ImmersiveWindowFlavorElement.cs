/*
 * Serves as the base for UIA window elements of immersive shell windows and adds no behavior to
 * UiaWindowFlavorElement. Its class name constants are what the derived Create factories compare a
 * window's class name against.
 */
using Ranorex.Core;
using System.Windows.Automation;
using NLog;
using LogMsgGenerator = NLog.LogMessageGenerator;

namespace Ranorex.Plugin.WinApp
{
    public class ImmersiveWindowFlavorElement : UiaWindowFlavorElement
    {
        /// <summary>
        /// The derived factories compare these with ==, which is exact and case-sensitive, so each
        /// value must match the window class name exactly.
        /// </summary>
        internal static readonly string IMMERSIVE_LAUNCHER_CLASSNAME = "ImmersiveLauncher";
        internal static readonly string IMMERSIVE_BG_WINDOW_CLASSNAME = "ImmersiveBackgroundWindow";
        internal static readonly string EDGE_UI_INPUT_WND_CLASSNAME = "EdgeUiInputWndClass";
        internal static readonly string EDGE_UI_INPUT_TOP_WND_CLASSNAME = "EdgeUiInputTopWndClass";
        internal static readonly string NATIVE_HWND_HOST_CLASSNAME = "NativeHWNDHost";
        internal static readonly string SHELL_CHARM_WINDOW_CLASSNAME = "Shell_CharmWindow";
        internal static readonly string SEARCH_PANE_CLASSNAME = "SearchPane";
        internal static readonly string SEARCH_RESULTS_CLASSNAME = "SearchResultsView";
        internal static readonly string IMMERSIVE_GUTTER_CLASSNAME = "ImmersiveGutter";
        internal static readonly string IMMERSIVE_TITLE_BAR_CLASSNAME = "ImmersiveAppTitleBar";
        
		/// <summary>
		/// Internal, so instances come only from this assembly, through the derived types.
		/// </summary>
		internal ImmersiveWindowFlavorElement(AutomationElement uiElement, Win32FlavorElement win32FlavorElement) : base(uiElement, win32FlavorElement)
            { }
    }
}
