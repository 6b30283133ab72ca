using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	using Interop = global::Interop.SAPFEWSELib;

	/// <summary>
	/// Represents a SAP scrollbar flavor element.
	/// </summary>
	public class SapScrollbarFlavorElement : FlavorElement
	{
		private readonly Interop.GuiScrollbar scrollBar;
		private readonly Role.ScrollBarStyle style;

		internal SapScrollbarFlavorElement(Interop.GuiScrollbar scrollBar, Role.ScrollBarStyle style) :
			base("sap")
		{
			this.scrollBar = scrollBar;
			this.style = style;
		}

		/// <summary>
		/// Gets the element rectangle in screen coordinates.
		/// </summary>
		/// <value>The element rectangle.</value>
		public override Rectangle ElementRectangle
		{
			get { return Rectangle.Empty; }
		}

		/// <summary>
		/// Gets a flag whether the element still exists.
		/// </summary>
		/// <value><c>true</c> if it still exists; otherwise, <c>false</c>.</value>
		public override bool Valid { get { return true; } }

		/// <summary>
		/// Gets a value indicating whether the element rectangle describes the size of the
		/// client area of the element. In this case, window decorations such as borders may be
		/// outside of the element rectangle.
		/// </summary>
		/// <value>
		/// <c>true</c> if this element rectangle represents the client area; otherwise, <c>false</c>.
		/// </value>
		public override bool IsClientRectangle { get { return false; } }

		/// <summary>
		/// Gets a value indicating whether the element is visible.
		/// </summary>
		/// <value>
		/// <c>true</c> if the element is visible; otherwise, <c>false</c>.
		/// </value>
		public override bool Visible { get { return false; } }

		/// <summary>
		/// Gets a value indicating whether the element has the keyboard focus.
		/// </summary>
		/// <value>
		/// <c>true</c> if the element has the keyboard focus; otherwise, <c>false</c>.
		/// </value>
		public override bool HasFocus { get { return false; } }

		/// <summary>
		/// Gets a value indicating whether element is enabled.
		/// </summary>
		/// <value>
		/// <c>true</c> if element is enabled; otherwise, <c>false</c>.
		/// </value>
		public override bool Enabled { get { return true; } }

		/// <summary>
		/// Gets the role, preferred capability, and capabilities for the element.
		/// </summary>
		/// <param name="parent">The parent recorded item.</param>
		/// <param name="role">Describes the role of the element.</param>
		/// <param name="capabilities">The capabilities for the element.</param>
		/// <param name="preferredCap">The preferred capability.</param>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.ScrollBar;
			preferredCap = "scrollbar";
			capabilities = new string[0];
		}

		/// <summary>
		/// Gets the attribute value.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="name">The attribute name.</param>
		/// <returns>The attribute value.</returns>
		public override object GetAttributeValue(Element element, string name)
		{
			if (name == "value") { return (double)scrollBar.Position; }
			if (name == "minvalue") { return (double)scrollBar.Minimum; }
			if (name == "maxvalue") { return (double)scrollBar.Maximum; }
			if (name == "pagesize") { return (double)scrollBar.PageSize; }
			if (name == "style") { return style; }
			return null;
		}

		/// <summary>
		/// Sets the attribute value.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="name">The attribute name.</param>
		/// <param name="value">The attribute value.</param>
		public override void SetAttributeValue(Element element, string name, object value)
		{
			if (name == "value")
			{
				if (value is double)
					scrollBar.Position = (int)((double)value);
				else if (value is int)
					scrollBar.Position = (int)value;
			}
		}

		/// <summary>
		/// Ensures the element is visible.
		/// </summary>
		/// <returns><c>true</c> on success; otherwise, <c>false</c>.</returns>
		public override bool EnsureVisible()
		{
			return true;
		}

		/// <summary>
		/// Focuses the element.
		/// </summary>
		public override void Focus()
		{
		}

		///<summary>
		/// Gets the child lineage from a point.
		///</summary>
		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.SearchHierarchy;
			return null;
		}

		/// <summary>
		/// Invokes the specified action on the element.
		/// </summary>
		/// <returns>Action return value.</returns>
		public override object InvokeAction(Element element, string name, object[] args)
		{
			return null;
		}

		/// <summary>
		/// Gets the runtime token values.
		/// </summary>
		/// <returns>An array of token values.</returns>
		protected override object[] GetRuntimeTokenValues()
		{
			// RxPath formatter will find and set the values of given properties for the instance.

			// For each capability there must be exactly one capability preferred flavor element
			// constructor so the that RxPath formatter can find instantiate a new element with
			// the runtime token values.
			return new object[] {"sapscroll", style};
		}
	}
}
