/*
 * Presents a native Win32 dropdown popup in the cefweb flavor as a plain container with no
 * capabilities. Geometry, focus, validity, attribute writes, actions, replacement checks and child
 * lookup all go to the wrapped Win32 element. Only the container's caption and EnsureVisible are
 * answered here.
 */
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin {
	/// <summary>
	/// The native popup window of a dropdown list in an embedded Chromium view (Qt), shown in the
	/// cefweb flavor; everything else is the popup window's own.
	/// </summary>
	public class CefDropDownFlavorElement : FlavorElement, IWin32FlavorElementEquivalent {
		private readonly Win32FlavorElement wfe;

		public CefDropDownFlavorElement(Win32FlavorElement wfe)
			: base("cefweb") {
			this.wfe = wfe;
		}

		public override Rectangle ElementRectangle => wfe.ElementRectangle;

		public override bool Enabled => wfe.Enabled;

		public override bool HasFocus => wfe.HasFocus;

		public override bool IsClientRectangle => wfe.IsClientRectangle;

		public override bool Valid => wfe.Valid;

		public override bool Visible => wfe.Visible;

		/// <summary>
		/// Code asking for the Win32 equivalent receives the wrapped element itself.
		/// </summary>
		Win32FlavorElement IWin32FlavorElementEquivalent.Win32FlavorElement => wfe;

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap) {
			role = Role.Container;
			capabilities = new string[0];
			preferredCap = null;
		}

		public override object GetAttributeValue(Element element, string name) {
			// Only a container asking for "caption" gets the fixed text. Every other name, or
			// another role, reads from the window.
			if (element.Role == Role.Container && name == "caption")
				return "dropdown";
			return wfe.GetAttributeValue(element, name);
		}

		/// <summary>
		/// Returns false without calling the wrapped window.
		/// </summary>
		public override bool EnsureVisible() {
			return false;
		}

		public override void Focus() {
			wfe.Focus();
		}

		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode) {
			return wfe.GetChildLineageFromPoint(screenLocation, out refineMode);
		}

		public override object InvokeAction(Element element, string name, object[] args) {
			return wfe.InvokeAction(element, name, args);
		}

		public override void SetAttributeValue(Element element, string name, object value) {
			wfe.SetAttributeValue(element, name, value);
		}

		public override bool CanReplace(FlavorElement elem) {
			return wfe.CanReplace(elem);
		}

		/// <summary>
		/// The token pairs the window handle with a fixed marker, so wrappers of the same popup
		/// give equal tokens.
		/// </summary>
		protected override object[] GetRuntimeTokenValues() {
			return new object[] { wfe.Handle, "cef" };
		}
	}
}
