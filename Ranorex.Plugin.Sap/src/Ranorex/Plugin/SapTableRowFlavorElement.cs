using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	using Interop = global::Interop.SAPFEWSELib;

	/// <summary>
	/// Flavor element for a SAP Table Row.
	/// </summary>
	public class SapTableRowFlavorElement : FlavorElement
	{
		private readonly SapFlavorElement container;
		private readonly Interop.GuiTableControl sapTable;
		private readonly Interop.GuiTableRow sapRow;
		private readonly int rowIndex;
		private readonly int absRowIndex;

		internal SapTableRowFlavorElement(Interop.GuiTableControl table, Interop.GuiTableRow row, int rowIndex, SapFlavorElement containerFlavorElement)
			: base("sap")
		{
			sapRow = row;
			sapTable = table;
			absRowIndex = table.VerticalScrollbar.Position + rowIndex;
			this.rowIndex = rowIndex;
			container = containerFlavorElement;
		}

		/// <summary>
		/// Gets the element rectangle in screen coordinates.
		/// </summary>
		/// <value>The element rectangle.</value>
		public override Rectangle ElementRectangle
		{
			get
			{
				try
				{
					Interop.GuiVComponent comp = sapTable.GetCell(rowIndex, 0);
					return new Rectangle(comp.ScreenLeft, comp.ScreenTop, sapTable.Width - comp.Height, comp.Height);
				}
				catch (Exception)
				{
					return Rectangle.Empty;
				}
			}
		}

		/// <summary>
		/// Gets a flag whether the element still exists.
		/// </summary>
		/// <value><c>true</c> if it still exists; otherwise, <c>false</c>.</value>
		public override bool Valid
		{
			get { return container.Valid; }
		}

		/// <summary>
		/// Gets a value indicating whether the element rectangle describes the size of the
		/// client area of the element. In this case, window decorations such as borders may be
		/// outside of the element rectangle.
		/// </summary>
		/// <value>
		/// <c>true</c> if this element rectangle represents the client area; otherwise, <c>false</c>.
		/// </value>
		public override bool IsClientRectangle
		{
			get { return false; }
		}

		/// <summary>
		/// Gets a value indicating whether the element is visible.
		/// </summary>
		/// <value>
		/// <c>true</c> if the element is visible; otherwise, <c>false</c>.
		/// </value>
		public override bool Visible
		{
			get { return true; }
		}

		/// <summary>
		/// Gets a value indicating whether the element has the keyboard focus.
		/// </summary>
		/// <value>
		/// <c>true</c> if the element has the keyboard focus; otherwise, <c>false</c>.
		/// </value>
		public override bool HasFocus
		{
			get { return false; }
		}

		/// <summary>
		/// Gets a value indicating whether element is enabled.
		/// </summary>
		/// <value>
		/// <c>true</c> if element is enabled; otherwise, <c>false</c>.
		/// </value>
		public override bool Enabled
		{
			get { return true; }
		}

		internal Interop.GuiTableControl SapTable
		{
			get { return sapTable; }
		}

		internal Interop.GuiTableRow SapRow
		{
			get { return sapRow; }
		}

		internal int RowIndex
		{
			get { return rowIndex; }
		}

		internal SapFlavorElement Container
		{
			get { return container; }
		}

		/// <summary>
		/// Gets the role, preferred capability, and capabilities for the element.
		/// </summary>
		/// <param name="parent">The parent recorded item.</param>
		/// <param name="role">Describes the role of the element.</param>
		/// <param name="capabilities">The capabilities for the element.</param>
		/// <param name="preferredCap">The preferred capability.</param>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			// Determine the role of the element.
			role = Role.Row;
			preferredCap = "row";

			capabilities = new string[] { };
		}

		/// <summary>
		/// Gets the attribute value.
		/// </summary>
		/// <param name="element">The element.</param>
		/// <param name="name">The attribute name.</param>
		/// <returns>The attribute value.</returns>
		public override object GetAttributeValue(Element element, string name)
		{
			if (name == "index") { return rowIndex; }
			if (name == "selected") { return sapRow.Selected == -1; }
			if (name == "absoluterowindex") { return absRowIndex; }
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
			if (name == "selected")
			{
				AssertArgumentType(typeof(bool), value);
				if ((bool)value)
				{
					sapRow.Selected = -1;
				}
				else
				{
					sapRow.Selected = 0;
				}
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
			if (name == "select")
			{
				AssertArgumentTypes(new Type[] { }, new object[] { });
			}
			if (name == "toprow")
			{
				SapTableControlFlavorElement tableFlavor = element.Parent.FlavorElement as SapTableControlFlavorElement;
				if (tableFlavor != null)
				{
					return tableFlavor.InvokeAction(element, name, args);
				}
			}
			return null;
		}

        public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
        {
			base.GetDynamicDescriptors(out attributes, out actions);
			actions.Add(new ActionDescriptor("TopRow", "Set current top row", null, new ActionDescriptor.Argument[] { new ActionDescriptor.Argument("toprow", typeof(int), "Top row") }));
			attributes.Add(new AttributeDescriptor("AbsoluteRowIndex", "The absolute index of the row in the table", typeof(int), 0));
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
			return new object[] { "saprow", rowIndex };
		}
	}
}
