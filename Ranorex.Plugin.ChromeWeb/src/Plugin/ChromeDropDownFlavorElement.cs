using System.Collections.Generic;
using System.Drawing;

using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Core.Repository;

using Ranorex;

namespace Ranorex.Plugin {
	/// <summary>
	/// Chrome Dropdown Flavor Element.
	/// </summary>
	public class ChromeDropDownFlavorElement : FlavorElement, IWin32FlavorElementEquivalent {

		/// <summary>
		/// Create a new instance of <see cref="ChromeDropDownFlavorElement"/>.
		/// </summary>
		/// <param name="wfe">chrome dropdown element</param>
		public ChromeDropDownFlavorElement(Win32FlavorElement wfe)
			: base("chromeweb") {
			this.wfe = wfe;
		}

		/// <summary>
		/// Gets the rectangle of the flavor element.
		/// </summary>
		public override Rectangle ElementRectangle {
			get { return wfe.ElementRectangle; }
		}

		/// <summary>
		/// Gets a value indicating whether this element can be interacted with.
		/// </summary>
		public override bool Enabled {
			get { return wfe.Enabled; }
		}

		/// <summary>
		/// Gets a value indicating whether flavor element has focus
		/// </summary>
		public override bool HasFocus {
			get { return wfe.HasFocus; }
		}

		/// <summary>
		/// Gets a value indicating whether this element is a client rectangle.
		/// </summary>
		public override bool IsClientRectangle {
			get { return wfe.IsClientRectangle; }
		}

		/// <summary>
		/// Returns true if the flavor element is still valid. Otherwise false. This property is used for reconnecting to
		/// elements after searching for them again, for example after being invalidated
		/// </summary>
		public override bool Valid {
			get { return wfe.Valid; }
		}

		/// <summary>
		/// Gets a value whether the element is visible or not
		/// </summary>
		public override bool Visible {
			get { return wfe.Visible; }
		}

		Win32FlavorElement IWin32FlavorElementEquivalent.Win32FlavorElement {
			get { return wfe; }
		}

		/// <summary>
		/// Gets a value element capabilities.
		/// </summary>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap) {
			role = Role.Container;
			capabilities = new string[0];
			preferredCap = null;
		}

		/// <summary>
		/// Gets an attribute value.
		/// </summary>
		/// <param name="element">The associated element.</param>
		/// <param name="name">The attribute name.</param>
		public override object GetAttributeValue(Element element, string name) {
			if(element.Role == Role.Container && name == "caption")
				return "dropdown";
			return wfe.GetAttributeValue(element, name);
		}

		/// <summary>
		/// Ensures that an element is visible.
		/// </summary>
		public override bool EnsureVisible() {
			return false;
		}

		/// <summary>
		/// Gives input focus to an element.
		/// </summary>
		public override void Focus() {
			wfe.Focus();
		}

		/// <summary>
		/// Gets a child by points.
		/// </summary>
		/// <param name="screenLocation">The coordinates to search for</param>
		/// <param name="refineMode">The refine mode.</param>
		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode) {
			return wfe.GetChildLineageFromPoint(screenLocation, out refineMode);
		}

		/// <summary>
		/// Invokes an action.
		/// </summary>
		/// <param name="element">The associated element.</param>
		/// <param name="name">The action name.</param>
		/// <param name="args">The action arguments.</param>
		public override object InvokeAction(Element element, string name, object[] args) {
			return wfe.InvokeAction(element, name, args);
		}

		/// <summary>
		///  Sets an attribute value.
		/// </summary>
		/// <param name="element">The associated element.</param>
		/// <param name="name">The attribute name.</param>
		/// <param name="value">The attribute value.</param>
		public override void SetAttributeValue(Element element, string name, object value) {
			wfe.SetAttributeValue(element, name, value);
		}

		/// <summary>
		/// Determines wether the passed element is a duplicate or not.
		/// All the flavor element attributes values will be compared.
		/// </summary>
		/// <param name="elem">Element to verify.</param>
		/// <returns>True if the element is a duplicate.</returns>
		public override bool CanReplace(FlavorElement elem) {
			return wfe.CanReplace(elem);
		}

		protected override object[] GetRuntimeTokenValues() {
			return new object[] { wfe.Handle, "chrome" };
		}

		private readonly Win32FlavorElement wfe;
	}
}
