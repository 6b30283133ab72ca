 /*
  * Represents the WinApp window of one specific system package and always reports it as visible.
  * Create checks the package name and returns null for any other package, so callers must handle a
  * null result. IsStartMenuItem recognizes list items whose top-level ancestor is such an element.
  */
 using Ranorex.Core;
 using System;
 using UIA = System.Windows.Automation;
 using Ranorex.Plugin.WinApp.Interop;
 using System.Windows.Automation;
 using LogMsgGenerator = NLog.LogMessageGenerator;
 
 namespace Ranorex.Plugin.WinApp
 {
 	internal class SystemWinAppFlavorElement : WinAppFlavorElement
 	{
 		private const string SystemAppPackageName = "Microsoft.Windows.ShellExperienceHost";
 		private const string StartMenuListItemSuffix = "ListViewItem";
 		
 		private SystemWinAppFlavorElement(UIA.AutomationElement uiElement, Win32FlavorElement win32FlavorElement, AppInfo winAppInfo, StateHelper winAppStateHelper)
 			: base(uiElement, win32FlavorElement, winAppInfo, winAppStateHelper)
 		{ }
 
 		/// <summary>
 		/// Unconditional; it does not query the window or UIA state.
 		/// </summary>
 		public override bool Visible
 		{
 			get { return true; }
 		}
 		
 		internal static SystemWinAppFlavorElement Create(UIA.AutomationElement uiElement, Win32FlavorElement win32FlavorElement, AppInfo winAppInfo, StateHelper winAppStateHelper)
 		{
 			if(winAppInfo.Package.Name != SystemAppPackageName) { return null; }
 
 			return new SystemWinAppFlavorElement(uiElement, win32FlavorElement, winAppInfo, winAppStateHelper);
 		}
 		
 		internal static bool IsStartMenuItem(UiaFlavorElement fe)
 		{
 			// A null class name is treated as empty and never matches the suffix, and elements
 			// under any other top-level ancestor return false.
 			if(fe.TopLevelAncestor is SystemWinAppFlavorElement)
 				return (fe.ClassName ?? string.Empty).EndsWith(StartMenuListItemSuffix);
 			return false;
 		}
 	}
 }
