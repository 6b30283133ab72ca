/*
 * Wraps an SWT shell so that window-level behaviour comes from its native Win32 window, while
 * everything else stays with the Java-side SWT element. Enabled, visible, validity, the element
 * rectangle and EnsureVisible are all read from the native element. Attributes and actions go
 * through three stages: first a fixed set of names the native element answers itself, then the
 * native window's own handlers, and only then the SWT base. Identity also rests on the native
 * handle, which is used both for CanReplace and for the runtime token.
 */
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Implements access to SWT shells: the
	/// Java object together with its native window.
	/// </summary>
	public class SwtWindowFlavorElement : SwtFlavorElement, IWin32FlavorElementEquivalent
	{
		internal SwtWindowFlavorElement(JavaObjectWrapper jow, string[] clazzes, Win32FlavorElement nativeWindow)
			: base(jow.WithLineage(clazzes), nativeWindow, nativeWindow, 0)
		{
			Win32FlavorElement = nativeWindow;
		}

		/// <summary>
		/// Gets the equivalent Win32-FlavorElement.
		/// </summary>
		public Win32FlavorElement Win32FlavorElement { get; }

		public override bool Enabled => Win32FlavorElement.Enabled;

		public override bool Visible => Win32FlavorElement.Visible;

		public override bool Valid => Win32FlavorElement.Valid;

		public override Rectangle ElementRectangle => Win32FlavorElement.ElementRectangle;

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			// Keeps every SWT capability and appends nativewindow to the end.
			base.GetElementCapabilities(parent, out role, out capabilities, out preferredCap);
			var caps = new List<string>(capabilities);
			caps.Add("nativewindow");
			capabilities = caps.ToArray();
		}

		public override bool EnsureVisible()
		{
			return Win32FlavorElement.EnsureVisible();
		}

		public override object GetAttributeValue(Element element, string name)
		{
			// These four attribute names always come from the native window element, never from
			// the SWT side.
			if (name == "title" || name == "appicon" || name == "active" || name == "state")
				return Win32FlavorElement.GetAttributeValue(element, name);
			// The name attribute always comes from the Java side, so the native fallback below
			// never gets to answer it.
			if (name == "name")
				return base.GetAttributeValue(element, name);

			object val;
			// Any other attribute is offered to the native window first; the SWT base answers only
			// when the native window does not handle it.
			if (Win32FlavorElement.NativeWindowGetAttributeValue(element, name, out val))
				return val;
			return base.GetAttributeValue(element, name);
		}

		public override void SetAttributeValue(Element element, string name, object value)
		{
			// Setting the state attribute always goes to the native element and never reaches the
			// SWT base.
			if (name == "state")
			{
				Win32FlavorElement.SetAttributeValue(element, name, value);
				return;
			}
			if (Win32FlavorElement.NativeWindowSetAttributeValue(element, name, value))
				return;
			base.SetAttributeValue(element, name, value);
		}

		public override object InvokeAction(Element element, string name, object[] args)
		{
			// Window management actions go straight to the native element.
			if (name == "activate" || name == "close" || name == "move" || name == "resize")
				return Win32FlavorElement.InvokeAction(element, name, args);

			object res;
			// Any other action is tried natively first and falls back to the SWT base only when
			// the native window does not handle it.
			if (Win32FlavorElement.NativeWindowInvokeAction(element, name, args, out res))
				return res;
			return base.InvokeAction(element, name, args);
		}

		/// <summary>
		/// Elements are interchangeable when they resolve to the same native window handle.
		/// </summary>
		public override bool CanReplace(FlavorElement elem)
		{
			// An element with no Win32 equivalent can never replace this one.
			var f = elem.AsEquivalentWin32FlavorElement();
			return f != null && Win32FlavorElement.Handle == f.Handle;
		}

		protected override object[] GetRuntimeTokenValues()
		{
			return new object[] { "javawindow", Win32FlavorElement.Handle };
		}
	}
}
