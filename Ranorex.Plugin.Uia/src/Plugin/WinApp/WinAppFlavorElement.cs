/*
 * Wraps the UI Automation element of a packaged Windows app window, and its static Create factory
 * decides which immersive-window element type a top-level Win32 window becomes. Create filters
 * candidates by root status, process name and class name. It can swap an application frame host
 * for its child core window, and it looks up the app's info and resumes a suspended app before
 * building an element. Windows that belong to no app go through a chain of shell-part factories.
 * Instances share the AppInfo and StateHelper passed in: attribute reads come from the package
 * data, while activate, close, the debugging toggles and EnsureNotBlocking go through the state
 * helper.
 */
using Ranorex.Plugin.WinApp.Interop;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Automation;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.ProcessHandling;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using Ranorex.Core.WinApi;
using Application = System.Windows.Forms.Application;
using Cursor = System.Windows.Forms.Cursor;
using Size = System.Drawing.Size;
using Win32 = Ranorex.Core.WinApi.Win32;

namespace Ranorex.Plugin.WinApp
{
	/// <summary>
	/// Windows 8.1/10 Modern App UI element
	/// </summary>
	public class WinAppFlavorElement : ImmersiveWindowFlavorElement
	{
		/// <summary>
		/// Package and app identity; it backs the appicon, process-file-name and WinApp* attributes
		/// and supplies the id and family name used for activation.
		/// </summary>
		private readonly AppInfo winAppInfo;
		/// <summary>
		/// Reads and changes the package's execution state; used for the termination check,
		/// resuming, closing and the debugging toggles.
		/// </summary>
		private readonly StateHelper winAppStateHelper;

		internal WinAppFlavorElement(AutomationElement uiElement, Win32FlavorElement win32FlavorElement, AppInfo winAppInfo, StateHelper winAppStateHelper)
		   : base(uiElement, win32FlavorElement)
		{
			this.winAppInfo = winAppInfo;
			this.winAppStateHelper = winAppStateHelper;
		}

		/// <summary>
		/// False when the base reports invisible, the bounds are empty or the start launcher is
		/// shown. A window lying partly inside the working area of its screen is visible. Otherwise
		/// only the window that FindWindow returns for the core window class can still count, and
		/// then only if some monitor reports an app as visible.
		/// </summary>
		public override bool Visible
		{
			get
			{
				if (!base.Visible)
					return false;

				var boundingRect = ElementRectangle;
				if (boundingRect.IsEmpty)
					return false;

				// One AppVisibilityClass instance serves both the launcher check and the
				// per-monitor callback below.
				var appVisibility = new NativeMethods.AppVisibilityClass();
				if (IsStartMenuVisible(appVisibility))
					return false;

				// WorkingAreaFromRectangle picks the screen holding the largest part of the
				// rectangle, so a window spanning two screens is tested against one of them.
				var workArea = Screen.WorkingAreaFromRectangle(boundingRect);
				if (workArea.IntersectsWith(boundingRect))
					return true;

				// Only the Core Window can overlap
				if (Win32.FindWindow(Win32Flavor.WinUiCoreWindowClassname, null) != Win32FlavorElement.Handle)
					return false;

				bool someAppVisible = false;
				// The callback returns false to stop the enumeration at the first monitor
				// reporting MAV_APP_VISIBLE, and true to continue to the next monitor.
				NativeMethods.EnumDisplayMonitors(IntPtr.Zero, IntPtr.Zero,
					delegate(IntPtr hMonitor, IntPtr hdcMonitor, IntPtr lprcMonitor, IntPtr dwData)
					{
						NativeMethods.MONITOR_APP_VISIBILITY maVisibility;
						appVisibility.GetAppVisibilityOnMonitor(hMonitor, out maVisibility);
						if (maVisibility == NativeMethods.MONITOR_APP_VISIBILITY.MAV_APP_VISIBLE)
						{
							someAppVisible = true;
							return false;
						}
						return true;
					}, IntPtr.Zero);
				return someAppVisible;
			}
		}

		internal AppInfo WinAppInfo
		{
			get { return winAppInfo; }
		}

		/// <summary>
		/// A terminated or unknown execution state returns false without any activation attempt;
		/// otherwise a visible element returns true and only an invisible one is activated through
		/// the host.
		/// </summary>
		public override bool EnsureVisible()
		{
			var state = winAppStateHelper.GetExecutionState();
			if (state == NativeMethods.PACKAGE_EXECUTION_STATE.PES_TERMINATED ||
				state == NativeMethods.PACKAGE_EXECUTION_STATE.PES_UNKNOWN)
				return false;

			if (Visible)
				return true;
			return TryActivateWindowsApp();
		}

		/// <summary>
		/// Keeps the base capabilities, forces the Form role and appends the WinApp capability as
		/// the last entry and preferred one; for example, base {"a","b"} becomes
		/// {"a","b",WinAppCapabilityName}.
		/// </summary>
		public override void GetElementCapabilities(Element parent, out Role role, out String[] capabilities, out string preferredCap)
		{
			base.GetElementCapabilities(parent, out role, out capabilities, out preferredCap);

			role = Role.Form;

			var newCaps = new string[capabilities.Length + 1];
			capabilities.CopyTo(newCaps, 0);
			newCaps[newCaps.Length - 1] = UiaPlugin.WinAppCapabilityName;
			capabilities = newCaps;

			preferredCap = UiaPlugin.WinAppCapabilityName;
		}

		public override object GetAttributeValue(Element element, String name)
		{
			// "state" is answered as Maximized for every such element, whatever the window
			// actually shows.
			if (name == "appicon" || name == ProcessLogic.InternalAppIconAttributeName)
				return winAppInfo.Logo;
			if (name == ProcessLogic.InternalProcessFileNameAttributeName)
				return WinAppInfo.AppUserModelId;
			if (name == "state")
				return FormWindowState.Maximized;

			if (name == "appframetitle")
			{
				// The GA_PARENT ancestor counts as a hosting frame only if it is neither null nor
				// the desktop window; otherwise the title is null.
				IntPtr frame = Win32.GetAncestor(Win32FlavorElement.Handle, Win32.GetAncestorFlag.GA_PARENT);
				return (frame != IntPtr.Zero && frame != Win32.GetDesktopWindow())
					? Win32.GetWindowText(frame)
					: null;
			}

			// Names that WinAppGetAttributeValue handles take precedence over the base, even when
			// the value it returns is null.
			object value;
			if (!WinAppGetAttributeValue(element, name, out value))
				value = base.GetAttributeValue(element, name);
			return value;
		}

		public override void SetAttributeValue(Element element, String name, object value)
		{
			// WinAppSetAttributeValue handles no name, so every write reaches the base
			// implementation.
			bool found = WinAppSetAttributeValue(element, name, value);
			if (!found)
				base.SetAttributeValue(element, name, value);
		}

		public override object InvokeAction(Element element, String name, object[] args)
		{
			// Activate ignores whether EnsureVisible succeeded and returns null; close rethrows
			// the exception that the state helper returns instead of throwing.
			if (name == "activate")
			{
				// Both actions accept no arguments; the empty type array makes AssertArgumentTypes
				// check that args matches that.
				FlavorElement.AssertArgumentTypes(new Type[0], args);
				EnsureVisible();
				return null;
			}
			if (name == "close")
			{
				FlavorElement.AssertArgumentTypes(new Type[0], args);
				Exception closeEx = winAppStateHelper.Close();
				if (closeEx != null)
					throw closeEx;
				return null;
			}

			if (WinAppInvokeAction(element, name, args, out var retObject))
				return retObject;

			return base.InvokeAction(element, name, args);
		}

		/// <summary>
		/// Maps each WinApp* attribute name to an AppInfo or package field; any other name yields
		/// false and null so the caller can fall back to the base.
		/// </summary>
		public bool WinAppGetAttributeValue(Element element, String name, out object value)
		{
			if (name == UiaPlugin.WinAppIdName)
				value = winAppInfo.Id;
			else if (name == UiaPlugin.WinAppPackageName)
				value = winAppInfo.Package.Name;
			else if (name == UiaPlugin.WinAppPackageFullName)
				value = winAppInfo.Package.FullName;
			else if (name == UiaPlugin.WinAppPublisherName)
				value = winAppInfo.Package.Publisher;
			else if (name == UiaPlugin.WinAppFamilyName)
				value = winAppInfo.Package.FamilyName;
			else if (name == UiaPlugin.WinAppPathName)
				value = winAppInfo.Package.Path;
			else if (name == UiaPlugin.WinAppVersionName)
				value = winAppInfo.Package.Version;
			else
			{
				value = null;
				return false;
			}
			return true;
		}

		public bool WinAppSetAttributeValue(Element element, String name, object value)
		{
			// no writeable attributes
			return false;
		}

		/// <summary>
		/// Handles only the enable and disable debugging actions, both without arguments; a
		/// returned true means the name was handled, and helper failures are thrown.
		/// </summary>
		public bool WinAppInvokeAction(Element element, String name, object[] args, out object value)
		{
			if (name == UiaPlugin.WinAppEnableDebuggingName)
			{
				FlavorElement.AssertArgumentTypes(new Type[0], args);
				Exception enableEx = winAppStateHelper.EnableDebugging();
				if (enableEx != null)
					throw enableEx;
				value = null;
				return true;
			}
			if (name == UiaPlugin.WinAppDisableDebuggingName)
			{
				FlavorElement.AssertArgumentTypes(new Type[0], args);
				Exception disableEx = winAppStateHelper.DisableDebugging();
				if (disableEx != null)
					throw disableEx;
				value = null;
				return true;
			}

			value = null;
			return false;
		}

		internal static readonly IList<string> WINAPP_SHELL_CLASSNAMES = new string[]
	    {
	        "Shell_Dim",
            "Shell_Dialog",
        };

		internal static readonly IList<string> FILTERED_TOPLEVEL_CLASSNAMES = new[]
		{
			"Snapped Desktop",
			"ModeInputWnd",
			"MetroGhostWindow",
			"Shell_LightDismissOverlay",
			"LauncherTipWndClass",
			"ImmersiveSwitchListOverlay",
			"Internet Explorer_Hidden",
			ImmersiveWindowFlavorElement.IMMERSIVE_BG_WINDOW_CLASSNAME,
			"SearchServicesForegroundStagingWindow",
			"ApplicationManager_ImmersiveShellWindow",
			"SysShadow"
		};

		/// <summary>
		/// Window class that IsWinAppHiddenByImmersiveSplashScreenWindow searches for.
		/// </summary>
		private static readonly string SPLASH_CLASSNAME = "ImmersiveSplashScreenWindowClass";

		/// <summary>
		/// Windows owned by the explorer process become elements only when their class name is in
		/// this list; Create rejects every other explorer top-level window.
		/// </summary>
		private static readonly IList<string> EXPLORER_TOPLEVEL_WHITELIST_CLASSNAMES = new[]
		{
			ImmersiveWindowFlavorElement.IMMERSIVE_LAUNCHER_CLASSNAME,
			ImmersiveWindowFlavorElement.EDGE_UI_INPUT_WND_CLASSNAME,
			ImmersiveWindowFlavorElement.EDGE_UI_INPUT_TOP_WND_CLASSNAME,
			ImmersiveWindowFlavorElement.NATIVE_HWND_HOST_CLASSNAME,
			"TaskManagerWindow",
			ImmersiveWindowFlavorElement.SHELL_CHARM_WINDOW_CLASSNAME,
			ImmersiveWindowFlavorElement.SEARCH_PANE_CLASSNAME,
			ImmersiveWindowFlavorElement.SEARCH_RESULTS_CLASSNAME,
			ImmersiveWindowFlavorElement.IMMERSIVE_GUTTER_CLASSNAME,
			"ImmersiveSwitchList",
			ImmersiveWindowFlavorElement.IMMERSIVE_TITLE_BAR_CLASSNAME
		};

		/// <summary>
		/// Evaluated once at type initialization; on version 10 or higher, app windows get the
		/// frame-aware element type.
		/// </summary>
		private static readonly bool IsWindows10OrHigher = HostMachineInformation.GetRealOSVersion().Major >= 10;

		/// <summary>
		/// On success, returns true together with the element; on rejection, returns false with
		/// null, except in the charms bar case below.
		/// </summary>
		internal static bool Create(Win32FlavorElement candidate, string className, out ImmersiveWindowFlavorElement iwFlavorElement)
		{
			IntPtr handle = candidate.Handle;
			// Only a window that is its own GA_ROOT ancestor qualifies, so child windows are
			// rejected at once.
			if (Win32.GetAncestor(handle, Win32.GetAncestorFlag.GA_ROOT) != handle)
			{
				iwFlavorElement = null;
				return false;
			}

			string processName = candidate.ProcessName;
			switch (processName)
			{
				case "glcnd":
					iwFlavorElement = null;
					return false;

				case "explorer":
					if (!EXPLORER_TOPLEVEL_WHITELIST_CLASSNAMES.Contains(className))
					{
						iwFlavorElement = null;
						return false;
					}
					break;
			}

			Win32FlavorElement wrappingFrame = null;
			// With frame filtering on and a frame host that has a core window child, the core
			// window becomes the candidate and the host is kept as wrappingFrame; in every other
			// case wrappingFrame stays null.
			if (UiaFlavor.Instance.EnableWinAppFrameFiltering && Win32Flavor.IsApplicationFrameHost(candidate))
			{
				IntPtr coreWindow = Win32Flavor.FindChildCoreWindow(handle);
				if (coreWindow != IntPtr.Zero)
				{
					wrappingFrame = candidate;
					handle = coreWindow;
					candidate = new Win32FlavorElement(handle);
				}
			}

			bool isExplorerRunning;
			// AppInfo is null for windows of no packaged app; isExplorerRunning gates all element
			// creation below.
			AppInfo winApp = AppInfo.Get(handle, out isExplorerRunning);
			StateHelper winAppStateHelper = null;
			if (winApp != null)
			{
				winAppStateHelper = StateHelper.Create(winApp);
				// The app is resumed before being wrapped; on failure, a warning is logged and the
				// window is rejected.
				Exception resumeEx = winAppStateHelper.EnsureAppNotSuspended(true);
				if (resumeEx != null)
				{
				    logger.Warn(() => "Failed to resume app from package '" + winAppStateHelper.PackageFullName
				                      + "'. " + resumeEx);
					iwFlavorElement = null;
					return false;
				}
			}

			if (isExplorerRunning)
			{
				AutomationElement uiElement = UiaFlavorElement.UiaElementFromHandle(handle, false);
				if (uiElement != null)
				{
					if (winApp != null)
					{
						// The system-app factory is tried first; the version-dependent generic app
						// element is built only when it returns null.
						iwFlavorElement = SystemWinAppFlavorElement.Create(uiElement, candidate, winApp, winAppStateHelper);
						if (iwFlavorElement == null)
						{
							iwFlavorElement = IsWindows10OrHigher
								? new WinAppWithFrameFlavorElement(uiElement, candidate, winApp, winAppStateHelper, wrappingFrame)
								: new WinAppFlavorElement(uiElement, candidate, winApp, winAppStateHelper);
						}
					}
					else
					{
						bool charmsResult;
						// When the charms bar factory claims the window, Create returns that
						// factory's own result instead of true.
						if (WinAppCharmsBarFlavorElement.Create(uiElement, candidate, className, out iwFlavorElement, out charmsResult))
							return charmsResult;
						// The remaining shell factories are tried in this order, and the first
						// match wins.
						if (WinAppStartMenuFlavorElement.Create(uiElement, candidate, className, out iwFlavorElement))
							return true;
						if (WinAppEdgeFlavorElement.Create(uiElement, candidate, className, out iwFlavorElement))
							return true;
						if (WinAppCharmsFlavorElement.Create(uiElement, candidate, className, out iwFlavorElement))
							return true;
						if (WinAppSearchFlavorElement.Create(uiElement, candidate, className, out iwFlavorElement))
							return true;
						if (WinAppGutterFlavorElement.Create(uiElement, candidate, className, out iwFlavorElement))
							return true;
						if (WinAppTitleBarFlavorElement.Create(uiElement, candidate, className, out iwFlavorElement))
							return true;

						// A window of no app that no shell factory claimed still becomes a plain
						// immersive element.
						iwFlavorElement = new ImmersiveWindowFlavorElement(uiElement, candidate);
					}
					return true;
				}
			}
			// Reached when explorer is not running or the handle has no UI Automation element.
			iwFlavorElement = null;
			return false;
		}

		internal static bool IsStartMenuVisible()
		{
			return IsStartMenuVisible(new NativeMethods.AppVisibilityClass());
		}

		internal static bool IsStartMenuVisible(NativeMethods.AppVisibilityClass appVisibility)
		{
			int launcherShown;
			// The launcher counts as shown when the reported value is nonzero.
			appVisibility.IsLauncherVisible(out launcherShown);
			return launcherShown != 0;
		}

		internal static bool IsWinAppHiddenByImmersiveSplashScreenWindow()
		{
			IntPtr handle = Win32.FindWindow(SPLASH_CLASSNAME, null);
			// True only when a splash-class window exists and has this style bit set.
			return handle != IntPtr.Zero
					&& (((int)Win32.GetWindowStyle(handle) & 0x10000000) != 0);
		}

		internal override void EnsureNotBlocking()
		{
			// A resume failure surfaces as ApplicationNotRespondingException, with the app's user
			// model id in the message and the original exception inside.
			Exception resumeEx = winAppStateHelper.EnsureAppNotSuspended(false);
			if (resumeEx != null)
				throw new ApplicationNotRespondingException("Failed to resume app '" + winAppInfo.AppUserModelId + "'.", resumeEx);
		}

		internal bool TryActivateWindowsApp()
		{
			try
			{
				// Duration.Zero is passed as the duration; any exception is logged and turned into
				// false.
				Host.Local.ActivateWindowsApp(winAppInfo.Id, winAppInfo.Package.FamilyName, Duration.Zero);
				return true;
			}
			catch (Exception ex)
			{
				logger.Warn(() => "Failed to activate app. " + ex);
				return false;
			}
		}
	}
}
