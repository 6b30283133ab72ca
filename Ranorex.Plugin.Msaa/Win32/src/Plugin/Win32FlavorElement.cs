using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.ProcessHandling;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
	/// <summary>
	/// A native window: the desktop, a top-level window or a child window.
	/// </summary>
	public class Win32FlavorElement : FlavorElement
	{
		private const int SW_MAXIMIZE = 3;
		private const int SW_MINIMIZE = 6;
		private const int SW_RESTORE = 9;
		private const uint WM_CLOSE = 0x0010;

		private readonly IntPtr handle;
		private string className;
		private int processId = -1;

		/// <summary>
		/// Creates the element of a window of the win32 flavor.
		/// </summary>
		/// <param name="handle">The window handle.</param>
		public Win32FlavorElement(IntPtr handle)
			: this(handle, Win32Flavor.name)
		{
		}

		/// <summary>
		/// Lets derived elements register under another flavor while keeping the window behaviour.
		/// </summary>
		protected Win32FlavorElement(IntPtr handle, string flavorName)
			: base(flavorName)
		{
			this.handle = handle;
		}

		/// <summary>
		/// The window handle.
		/// </summary>
		public IntPtr Handle
		{
			get { return handle; }
		}

		/// <summary>
		/// The class name of the window.
		/// </summary>
		public string ClassName
		{
			get { return className ?? (className = Win32Flavor.GetClassName(handle)); }
		}

		/// <summary>
		/// The id of the process that owns the window.
		/// </summary>
		public int ProcessId
		{
			get
			{
				if (processId < 0)
				{
					int id;
					Win32.GetWindowThreadProcessId(handle, out id);
					processId = id;
				}
				return processId;
			}
		}

		/// <summary>
		/// The name of the process that owns the window, or null when it is not known.
		/// </summary>
		public string ProcessName
		{
			get { return ProcessLogic.GetProcessName(ProcessId); }
		}

		/// <summary>
		/// The text (title) of the window.
		/// </summary>
		public string Text
		{
			get { return Win32.GetWindowText(handle); }
		}

		/// <summary>
		/// The client area of the window in screen coordinates.
		/// </summary>
		public Rectangle ElementClientRectangle
		{
			get { return Win32.GetClientScreenRectangle(handle); }
		}

		private bool IsDesktop
		{
			get { return handle == Win32.GetDesktopWindow(); }
		}

		private bool IsTopLevel
		{
			get { return !IsDesktop && Win32.GetAncestor(handle, Win32.GetAncestorFlag.GetParent) == Win32.GetDesktopWindow(); }
		}

		/// <summary>
		/// Returns whether the handle names an existing window (the desktop always exists).
		/// </summary>
		public static bool IsValidInternal(IntPtr handle)
		{
			return handle == Win32.GetDesktopWindow() || Win32.IsWindow(handle);
		}

		/// <inheritdoc/>
		public override bool Valid
		{
			get { return IsValidInternal(handle); }
		}

		/// <inheritdoc/>
		public override Rectangle ElementRectangle
		{
			get
			{
				Rectangle rect;
				Win32.GetWindowRect(handle, out rect);
				return rect;
			}
		}

		/// <inheritdoc/>
		public override bool IsClientRectangle
		{
			get { return false; }
		}

		/// <inheritdoc/>
		public override bool Visible
		{
			get { return IsDesktop || (Win32.IsWindowVisible(handle) && !Win32.IsIconic(handle)); }
		}

		/// <inheritdoc/>
		public override bool HasFocus
		{
			get { return !IsDesktop && handle == Win32.GetForegroundWindow(); }
		}

		/// <inheritdoc/>
		public override bool Enabled
		{
			get { return IsDesktop || Win32.IsWindowEnabled(handle); }
		}

		/// <summary>
		/// Walks down the native window tree to the deepest window at the location; other flavors may stop
		/// the walk at a window through <see cref="Win32Flavor.GetChildLineageFromPointExtension"/>.
		/// </summary>
		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.None;
			var lineage = new LinkedList<FlavorElement>();
			var current = this;
			while (true)
			{
				if (current != this && Win32Flavor.Instance.RaiseGetChildLineageFromPointExtension(current, screenLocation, out refineMode))
				{
					break;
				}
				IntPtr child;
				if (current.IsDesktop)
				{
					child = Win32.WindowFromPoint(screenLocation, false);
					if (child != IntPtr.Zero)
					{
						child = Win32.GetAncestor(child, Win32.GetAncestorFlag.GetRoot);
					}
				}
				else
				{
					child = Win32.ChildWindowFromPoint(current.Handle, screenLocation);
				}
				if (child == IntPtr.Zero || child == current.Handle || Win32Flavor.Instance.IsFilteredWindow(child, false))
				{
					break;
				}
				current = new Win32FlavorElement(child);
				lineage.AddLast(current);
			}
			return lineage;
		}

		/// <summary>
		/// The desktop is the host, top-level windows are forms, child windows are of unknown role;
		/// each window is a native window.
		/// </summary>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			if (IsDesktop)
			{
				role = Role.Host;
				capabilities = new string[0];
				preferredCap = null;
				return;
			}
			role = IsTopLevel ? Role.Form : Role.Unknown;
			capabilities = new[] { Win32Plugin.NativeWindowCapabilityName };
			preferredCap = role == Role.Unknown ? Win32Plugin.NativeWindowCapabilityName : null;
		}

		/// <inheritdoc/>
		public override void Focus()
		{
			if (!IsDesktop)
			{
				Win32.BringToForeground(Win32.GetAncestor(handle, Win32.GetAncestorFlag.GetRoot));
			}
		}

		/// <inheritdoc/>
		public override object GetAttributeValue(Element element, string name)
		{
			object value;
			return NativeWindowGetAttributeValue(element, name, out value) ? value : null;
		}

		/// <inheritdoc/>
		public override object InvokeAction(Element element, string name, object[] args)
		{
			object result;
			if (NativeWindowInvokeAction(element, name, args, out result))
			{
				return result;
			}
			throw new NotSupportedException("Action '" + name + "' is not supported by native windows.");
		}

		/// <inheritdoc/>
		public override void SetAttributeValue(Element element, string name, object value)
		{
			if (!NativeWindowSetAttributeValue(element, name, value))
			{
				throw new NotSupportedException("Attribute '" + name + "' cannot be set on native windows.");
			}
		}

		/// <inheritdoc/>
		public override bool EnsureVisible()
		{
			if (IsDesktop)
			{
				return true;
			}
			var root = Win32.GetAncestor(handle, Win32.GetAncestorFlag.GetRoot);
			if (Win32.IsIconic(root))
			{
				Win32.ShowWindow(root, SW_RESTORE);
			}
			return Visible;
		}

		/// <inheritdoc/>
		protected override object[] GetRuntimeTokenValues()
		{
			return new object[] { handle };
		}

		/// <summary>
		/// Answers the attributes of the host, form and native window capabilities; false for other names.
		/// </summary>
		public bool NativeWindowGetAttributeValue(Element element, string name, out object value)
		{
			value = null;
			switch (name)
			{
				case "handle":
					value = handle;
					return true;
				case "class":
					value = ClassName;
					return true;
				case "controlid":
					value = IsDesktop ? 0 : Win32.GetDlgCtrlID(handle);
					return true;
				case "processid":
					value = ProcessId;
					return true;
				case "processname":
					value = ProcessName;
					return true;
				case "windowtext":
				case "title":
				case "text":
					value = Text;
					return true;
				case "active":
					value = HasFocus;
					return true;
				case "state":
					value = Win32.IsIconic(handle) ? FormWindowState.Minimized
						: (Win32.GetWindowStyle(handle) & Libs.WinApi.WindowStyles.WS_MAXIMIZE) != 0 ? FormWindowState.Maximized
						: FormWindowState.Normal;
					return true;
				case "machinename":
					value = Environment.MachineName;
					return true;
				case "username":
					value = Environment.UserName;
					return true;
				case "osversion":
					value = HostMachineInformation.GetOSVersionString();
					return true;
				case "runtimeversion":
					value = Environment.Version.ToString();
					return true;
				case "processarchitecture":
					value = HostMachineInformation.GetProcessArchitecture();
					return true;
			}
			return false;
		}

		/// <summary>
		/// Runs the actions of the form capability on the window; false for other names.
		/// </summary>
		public bool NativeWindowInvokeAction(Element element, string name, object[] args, out object result)
		{
			result = null;
			switch (name)
			{
				case "activate":
				case "focus":
					Focus();
					return true;
				case "close":
					Win32.PostMessage(handle, WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
					return true;
				case "move":
				{
					var rect = ElementRectangle;
					Win32.MoveWindow(handle, Convert.ToInt32(args[0]), Convert.ToInt32(args[1]), rect.Width, rect.Height);
					return true;
				}
				case "resize":
				{
					var rect = ElementRectangle;
					Win32.MoveWindow(handle, rect.X, rect.Y, Convert.ToInt32(args[0]), Convert.ToInt32(args[1]));
					return true;
				}
				case "ensurevisible":
					result = EnsureVisible();
					return true;
			}
			return false;
		}

		/// <summary>
		/// Sets the window state or text; false for other names.
		/// </summary>
		public bool NativeWindowSetAttributeValue(Element element, string name, object value)
		{
			switch (name)
			{
				case "state":
					var state = (FormWindowState)value;
					Win32.ShowWindow(handle, state == FormWindowState.Maximized ? SW_MAXIMIZE
						: state == FormWindowState.Minimized ? SW_MINIMIZE : SW_RESTORE);
					return true;
				case "windowtext":
				case "title":
				case "text":
					Win32.SetWindowText(handle, Convert.ToString(value));
					return true;
			}
			return false;
		}
	}
}
