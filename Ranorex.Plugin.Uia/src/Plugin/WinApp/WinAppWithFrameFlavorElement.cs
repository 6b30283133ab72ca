/*
 * App element hosted in an application frame window. The frame comes from the constructor or, when
 * missing, is resolved lazily as the root ancestor. When it exists, it takes over the rectangle,
 * visibility, the active/state/framehandle attributes, state changes and window actions; otherwise
 * the base handles them. A lazily created UI Automation element for the frame serves the glue rule
 * and hit testing.
 */
using System;
using Ranorex.Core;
using Ranorex.Core.ProcessHandling;
using Ranorex.Core.Testing;
using Ranorex.Core.WinApi;
using Ranorex.Plugin.WinApp.Interop;
using Size = System.Drawing.Size;
using Win32 = Ranorex.Core.WinApi.Win32;
using System.Collections.Generic;
using System.Windows.Automation;
using System.Windows.Forms;

namespace Ranorex.Plugin.WinApp
{
	/// <summary>
	/// WinApp element wrapped by a Windows App Frame window
	/// </summary>
	internal class WinAppWithFrameFlavorElement : WinAppFlavorElement
	{
		/// <summary>
		/// May be null from the constructor; ApplicationFrameWindow32 fills it in from the root
		/// ancestor.
		/// </summary>
		private Win32FlavorElement appFrameWin32;
		/// <summary>
		/// Stays null until ApplicationFrameWindow is first read, and again whenever that lookup
		/// fails.
		/// </summary>
		private UiaWindowFlavorElement appFrameUia;

		internal WinAppWithFrameFlavorElement(System.Windows.Automation.AutomationElement uiElement, Win32FlavorElement win32FlavorElement, AppInfo winAppInfo, StateHelper winAppStateHelper, Win32FlavorElement applicationFrameWindow)
			: base(uiElement, win32FlavorElement, winAppInfo, winAppStateHelper)
		{
			appFrameWin32 = applicationFrameWindow;
		}

		public UiaWindowFlavorElement ApplicationFrameWindow
		{
			get
			{
				// A failed UI Automation lookup leaves the cache null, so the next read tries
				// again.
				if (appFrameUia == null && ApplicationFrameWindow32 != null)
				{
					var uiElem = UiaElementFromHandle(appFrameWin32.Handle, true);
					appFrameUia = uiElem != null ? new UiaWindowFlavorElement(uiElem, appFrameWin32) : null;
				}
				return appFrameUia;
			}
		}

		public override System.Drawing.Rectangle ElementRectangle
		{
			get
			{
				return (ApplicationFrameWindow32 != null) ? appFrameWin32.ElementRectangle : base.ElementRectangle;
			}
		}

		public override bool Visible
		{
			get
			{
				return (ApplicationFrameWindow32 != null) ? appFrameWin32.Visible : base.Visible;
			}
		}

		private Win32FlavorElement ApplicationFrameWindow32
		{
			get
			{
				if (appFrameWin32 == null)
				{
					// The root ancestor is taken as the frame only when it differs from this
					// window; otherwise the field stays null and is rechecked on each access.
					IntPtr handle = Win32FlavorElement.Handle;
					IntPtr frame = Ranorex.Core.WinApi.Win32.GetAncestor(handle, Ranorex.Core.WinApi.Win32.GetAncestorFlag.GA_ROOT);
					if (frame != handle)
						appFrameWin32 = new Win32FlavorElement(frame);
				}
				return appFrameWin32;
			}
		}

		public override bool CanReplace(FlavorElement flavorElem)
		{
			Win32FlavorElement w32Elem = flavorElem.AsEquivalentWin32FlavorElement();
			// Besides the base rules, this element can replace a Win32 element whose handle equals
			// the frame's handle.
			return (w32Elem != null && ApplicationFrameWindow32 != null && w32Elem.Handle == appFrameWin32.Handle) || base.CanReplace(flavorElem);
		}

		public override bool EnsureVisible()
		{
			// The frame must become visible first; only then does the base run its execution-state
			// check and activation.
			return ((ApplicationFrameWindow32 == null || appFrameWin32.EnsureVisible()) && base.EnsureVisible());
		}

		public override System.Collections.Generic.LinkedList<FlavorElement> GetChildLineageFromPoint(System.Drawing.Point screenLocation, out FindRefineMode refineMode)
		{
			// Uses the frame element only if ApplicationFrameWindow was read earlier, because this
			// does not trigger the lookup.
			if (appFrameUia != null)
				return appFrameUia.GetChildLineageFromPoint(screenLocation, out refineMode);
			return base.GetChildLineageFromPoint(screenLocation, out refineMode);
		}

		public override object GetAttributeValue(Element element, string name)
		{
			// Without a frame, active is false and state is Minimized; framehandle then falls
			// through to the base.
			if (name == "active")
				return (ApplicationFrameWindow32 != null) ? appFrameWin32.GetAttributeValue(element, name) : false;
			if (name == "state")
				return (ApplicationFrameWindow32 != null) ? appFrameWin32.GetAttributeValue(element, name) : FormWindowState.Minimized;
			if (name == "framehandle" && ApplicationFrameWindow32 != null)
				return appFrameWin32.Handle;
			return base.GetAttributeValue(element, name);
		}

		public override void SetAttributeValue(Element element, string name, object value)
		{
			if (name == "state")
			{
				// The cast throws for values that are not FormWindowState.
				FormWindowState state = (FormWindowState)value;

				if (ApplicationFrameWindow32 == null && state != FormWindowState.Minimized)
					TryActivateWindowsApp();

				// The frame is looked up again after any activation and, if found, receives the
				// state.
				if (ApplicationFrameWindow32 != null)
					appFrameWin32.SetAttributeValue(element, name, value);
				return;
			}
			base.SetAttributeValue(element, name, value);
		}

		public override object InvokeAction(Element element, string name, object[] args)
		{
			// Window-level actions go to the frame when there is one; everything else goes to the
			// app element.
			if (ApplicationFrameWindow32 != null &&
				(name == "activate" || name == "close" || name == "move" || name == "resize"))
				return appFrameWin32.InvokeAction(element, name, args);
			return base.InvokeAction(element, name, args);
		}
	}
}
