using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;
using Ranorex.Core.ProcessHandling;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
	/// <summary>
	/// The flavor of native windows: the desktop, its top-level windows and their child windows.
	/// </summary>
	public class Win32Flavor : Flavor
	{
		/// <summary>
		/// Name of the flavor.
		/// </summary>
		internal static readonly string name;

		/// <summary>
		/// The single instance; created in the static constructor before <see cref="name"/> is read from it.
		/// </summary>
		internal static readonly Win32Flavor instance;

		/// <summary>
		/// Window class of the core window that hosts a Windows app's content.
		/// </summary>
		public const string WinUiCoreWindowClassname = "Windows.UI.Core.CoreWindow";

		/// <summary>
		/// Window class of the frame that hosts Windows apps.
		/// </summary>
		internal const string ApplicationFrameWindowClassname = "ApplicationFrameWindow";

		static Win32Flavor()
		{
			instance = new Win32Flavor();
			name = instance.Name;
		}

		private Win32Flavor()
			: base("win32", "The flavor of native windows.")
		{
		}

		/// <summary>
		/// The singleton instance of the flavor.
		/// </summary>
		public static Win32Flavor Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Lets other flavors create the elements of top-level windows.
		/// </summary>
		public Win32TopLevelRule TopLevelRule { get; } = new Win32TopLevelRule();

		/// <summary>
		/// Returns the name of the process that owns the window, or null when it is not known.
		/// </summary>
		public string GetProcessName(IntPtr handle)
		{
			return new Win32FlavorElement(handle).ProcessName;
		}

		/// <summary>
		/// Lets other flavors take over the search for the element at a screen location inside a native window.
		/// </summary>
		public event EventHandler<GetChildLineageFromPointExtensionEventArgs> GetChildLineageFromPointExtension;

		/// <summary>
		/// Processes that are always automated; an empty list automates every process that is not blacklisted.
		/// </summary>
		public string[] WhitelistedProcesses
		{
			get { return Configuration.Current.Plugins.Win32.WhitelistedProcesses; }
			set { Configuration.Current.Plugins.Win32.WhitelistedProcesses = value; }
		}

		/// <summary>
		/// Returns the class name of the window.
		/// </summary>
		public static string GetClassName(IntPtr handle)
		{
			return Win32.GetClassName(handle) ?? string.Empty;
		}

		/// <summary>
		/// Returns the direct child windows of the window (the top-level windows for the desktop).
		/// </summary>
		public static IList<IntPtr> GetChildWindowHandles(IntPtr handle)
		{
			return Win32.GetChildWindows(handle);
		}

		/// <summary>
		/// Creates the flavor element of the window; null when the window is not there any more.
		/// </summary>
		public static FlavorElement CreateFlavorElement(IntPtr handle, out FindRefineMode refineMode, out TechnologyLimitation limitation)
		{
			refineMode = FindRefineMode.None;
			limitation = null;
			if (!Win32FlavorElement.IsValidInternal(handle))
			{
				return null;
			}
			return new Win32FlavorElement(handle);
		}

		/// <summary>
		/// Returns whether the window is the frame that hosts a Windows app.
		/// </summary>
		public static bool IsApplicationFrameHost(Win32FlavorElement element)
		{
			return element != null && element.ClassName == ApplicationFrameWindowClassname;
		}

		/// <summary>
		/// Returns the core window child of a Windows app frame, or <see cref="IntPtr.Zero"/>.
		/// </summary>
		public static IntPtr FindChildCoreWindow(IntPtr frameHandle)
		{
			foreach (var child in GetChildWindowHandles(frameHandle))
			{
				if (GetClassName(child) == WinUiCoreWindowClassname)
				{
					return child;
				}
			}
			return IntPtr.Zero;
		}

		/// <summary>
		/// Returns whether the process is left out by the black- and whitelist of processes.
		/// </summary>
		public bool IsFilteredProcess(int processId)
		{
			if (ProcessLogic.IsBlacklistedProcess(processId))
			{
				return true;
			}
			bool isWhitelisted;
			return ProcessLogic.IsWhitelistActive(processId, out isWhitelisted) && !isWhitelisted;
		}

		/// <summary>
		/// Returns whether the window is left out: invisible (unless asked for) or of a filtered process.
		/// </summary>
		public bool IsFilteredWindow(IntPtr handle, bool includeInvisible)
		{
			if (!includeInvisible && !Win32.IsWindowVisible(handle))
			{
				return true;
			}
			int processId;
			Win32.GetWindowThreadProcessId(handle, out processId);
			return IsFilteredProcess(processId);
		}

		internal bool RaiseGetChildLineageFromPointExtension(Win32FlavorElement element, Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.None;
			var handler = GetChildLineageFromPointExtension;
			if (handler == null)
			{
				return false;
			}
			var args = new GetChildLineageFromPointExtensionEventArgs(element, screenLocation);
			handler(this, args);
			refineMode = args.AbortRefineMode;
			return args.Abort;
		}

		/// <summary>
		/// Arguments of <see cref="GetChildLineageFromPointExtension"/>.
		/// </summary>
		public class GetChildLineageFromPointExtensionEventArgs : EventArgs
		{
			internal GetChildLineageFromPointExtensionEventArgs(Win32FlavorElement flavorElement, Point screenLocation)
			{
				FlavorElement = flavorElement;
				ScreenLocation = screenLocation;
			}

			/// <summary>
			/// The window the search has reached.
			/// </summary>
			public Win32FlavorElement FlavorElement { get; private set; }

			/// <summary>
			/// The screen location searched for.
			/// </summary>
			public Point ScreenLocation { get; private set; }

			/// <summary>
			/// Set to stop the native search at this window.
			/// </summary>
			public bool Abort { get; set; }

			/// <summary>
			/// The refine mode returned when the search is stopped.
			/// </summary>
			public FindRefineMode AbortRefineMode { get; set; }
		}
	}
}
