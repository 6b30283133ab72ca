/*
 * Represents the header of one column of a Java table, addressed by column index. Bounds come from
 * the container's "tableheaderrect" special property, while text, scrolling and selection go to a
 * separate wrapped table object. Row index is always -1 and selected is always false, and no other
 * attributes are looked up.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

using Ranorex;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// A java header cell of a table
	/// </summary>
	public class JavaHeaderCellFlavorElement : FlavorElement
	{
		readonly AwtFlavorElement container;
		readonly JavaObjectWrapper jtable;
		readonly int columnIndex;

		internal JavaHeaderCellFlavorElement(AwtFlavorElement container, JavaObjectWrapper jtable, int columnIndex)
			: base("java")
		{
			this.container = container;
			this.columnIndex = columnIndex;
			this.jtable = jtable;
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
				// The four values are x, y, width and height relative to the container and are
				// shifted to screen coordinates.
				object[] result = container.JavaObject.InvokeGetSpecialProperty("tableheaderrect", columnIndex);
				int x = (int)(result[0]);
				int y = (int)(result[1]);
				int w = (int)(result[2]);
				int h = (int)(result[3]);
				Rectangle r = new Rectangle(x, y, w, h);
				r.Offset(container.ElementRectangle.Location);
				return r;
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
				var containerRect = container.ClippedRectangle;
				// A header partly outside the container's clipped area still counts as visible if
				// the rectangles intersect.
				return ElementRectangle.IntersectsWith(containerRect);
			}
		}

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.Cell;
			capabilities = new string[0];
			preferredCap = "cell";
		}

		public override bool EnsureVisible()
		{
			try
			{
				// Row 0 is passed so the table scrolls the header's column into view; any failure
				// returns false.
				jtable.InvokeSpecial("ensurevisible", 0, columnIndex);
				return true;
			}
			catch (Exception)
			{
				return false;
			}
		}

		public override object GetAttributeValue(Element element, string name)
		{
			if (name == "text")
			{
				return jtable.InvokeMethod("getColumnName", columnIndex)[0];
			}
			else if (name == "columnindex")
			{
				return columnIndex;
			}
			else if (name == "rowindex")
			{
				return -1; // header
			}
			else if (name == "selected")
			{
				return false;
			}
			else if (name == "isheader")
			{
				return true;
			}
			// Unknown names give null; there is no fallback to a Java object for headers.
			return null;
		}

		public override object InvokeAction(Element element, string name, object[] args)
		{
			if (name == "select")
			{
				AssertArgumentTypes(new Type[] { }, args);
				// Passing the column index as both ends of the interval adds just this column to
				// the table's column selection.
				jtable.Invoke("addColumnSelectionInterval", columnIndex, columnIndex);
				return null;
			}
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
			// The token combines the container's object id with the column index.
			return new object[] { container.JavaObject.ObjectId, columnIndex };
		}
	}
}
