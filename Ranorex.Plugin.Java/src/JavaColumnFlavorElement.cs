/*
 * Represents one column of a Java table held by an AWT container element, read by column index
 * through the table's Java object. Geometry comes from the "colrect" item property, relative to
 * the table, and is offset by the table's screen location; visibility tests that rectangle against
 * the table's clipped rectangle. Text, index and selection can be read, while setting attributes
 * and invoking actions throw NotSupportedException, and the column reports no children.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Testing;

namespace Ranorex.Plugin
{
	/// <summary>
	/// A java table column
	/// </summary>
	public class JavaColumnFlavorElement : FlavorElement
	{
		/// <summary>
		/// Validity follows the table only, so the index is never checked against the current
		/// column count; if columns are removed, the element refers to whichever column now sits at
		/// that index.
		/// </summary>
		readonly AwtFlavorElement container;
		readonly int colIndex;

		internal JavaColumnFlavorElement(AwtFlavorElement container, int colIndex)
			: base("java")
		{
			this.container = container;
			this.colIndex = colIndex;
		}

		public override bool Valid
		{
			get
			{
				return container.Valid;
			}
		}
	
		public override Rectangle ElementRectangle
		{
			get
			{
				return GetColRect();
			}
		}

		public override bool Enabled
		{
			get
			{
				return true;
			}
		}

		public override bool HasFocus
		{
			get
			{
				return false;
			}
		}

		public override bool IsClientRectangle
		{
			get { return false; }
		}

		public override bool Visible
		{
			get
			{
				var containerRect = Container.ClippedRectangle;
				var colRect = GetColRect();
				return colRect.IntersectsWith(containerRect);
			}
		}

		internal int ColumnIndex { get { return colIndex; } }

		internal AwtFlavorElement Container { get { return container; } }

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.Column;
			capabilities = new string[0];
			preferredCap = "column";
		}

		public override bool EnsureVisible()
		{
			try
			{
				// Scrolls to row 0 of the column, so the column comes into view horizontally.
				container.JavaObject.InvokeSpecial("ensurevisible", 0, colIndex);
			}
			catch (Exception)
			{
				return false;
			}
			return true;
		}

		public override object GetAttributeValue(Element element, string name)
		{
			if (name == "text")
			{
				// Text is the model's column name, not necessarily what the header renders.
				return container.JavaObject.InvokeMethod("getColumnName", colIndex)[0];
			}
			else if (name == "index")
			{
				return colIndex;
			}
			else if (name == "selected")
			{
				// The cast throws if the Java call returns a non-boolean value.
				return (bool)container.JavaObject.InvokeMethod("isColumnSelected", colIndex)[0];
			}
			// Any other name yields null; unlike cells and list items, a column has no Java object
			// to forward unknown attributes to.
			return null;
		}

		public override object InvokeAction(Element element, string name, object[] args)
		{
			throw new NotSupportedException("The operation is not supported.");
		}

		public override void SetAttributeValue(Element element, string name, object value)
		{
			throw new NotSupportedException("The operation is not supported.");
		}

		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.None;
			return new LinkedList<FlavorElement>();
		}

		public override void Focus()
		{
		}

		protected override object[] GetRuntimeTokenValues()
		{
			// The token carries only the column index, so columns of the same table differ only by
			// it.
			return new object[] { "javacol", colIndex };
		}

		private Rectangle GetColRect()
		{
			object[] result = container.JavaObject.InvokeGetItemProperty("colrect", colIndex);
			// The result holds x, y, width and height in that order, and unboxing throws if a
			// value is not an int; for example (160, 0, 80, 300) in a table at (10, 20) becomes
			// (170, 20, 80, 300) on screen.
			Rectangle r = new Rectangle((int)(result[0]), (int)(result[1]), (int)(result[2]), (int)(result[3]));
			r.Offset(container.ElementRectangle.Location);
			return r;
		}
	}
}
