using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	using Interop = global::Interop.SAPFEWSELib;

	/// <summary>
	/// Flavor element for a SAP Table Column.
	/// </summary>
	public class SapTableColumnFlavorElement : FlavorElement
	{
		private readonly SapFlavorElement container;
		private readonly Interop.GuiTableControl sapTable;
		private readonly Interop.GuiTableColumn sapCol;
		private readonly int colIndex;

		internal SapTableColumnFlavorElement(Interop.GuiTableControl table, Interop.GuiTableColumn col, int colIndex, SapFlavorElement containerFlavorElement)
			: base("sap")
		{
			sapTable = table;
			sapCol = col;
			container = containerFlavorElement;
			this.colIndex = colIndex;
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
					Interop.GuiVComponent headerComp = (Interop.GuiVComponent)sapTable.GetCell(0, colIndex);
					return new Rectangle(headerComp.ScreenLeft, sapTable.ScreenTop, headerComp.Width, sapTable.Height);
				}
				catch (Exception)
				{
					return Rectangle.Empty;
				}
			}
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

		internal Interop.GuiTableColumn SapCol
		{
			get { return sapCol; }
		}

		internal int ColIndex
		{
			get { return colIndex; }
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
			role = Role.Column;
			preferredCap = "column";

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
			if (name == "text") 
				return sapCol.Title;
			if (name == "index") 
				return colIndex;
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
			return new object[] { "sapcol", colIndex };
		}
	}
}
