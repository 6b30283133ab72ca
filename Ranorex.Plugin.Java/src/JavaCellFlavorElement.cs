/*
 * Represents one cell of a Java table by row and column index, asking the table's wrapped Java
 * object for the cell's text, bounds, selection and renderer on each access. The Java object of
 * the cell itself is fetched lazily and cached, and attributes and actions not handled by name
 * fall through to it. Selection changes go through the table's changeSelection call, made only
 * when the wanted state differs from the current one.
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
	/// A java cell contained in a table
	/// </summary>
	public class JavaCellFlavorElement : FlavorElement
	{
		readonly AwtFlavorElement container;
		readonly int rowIndex;
		readonly int colIndex;

		/// <summary>
		/// Filled on first use; if the table returns no wrapper it stays null and the fetch is
		/// retried on the next access.
		/// </summary>
		JavaObjectWrapper _jow;

		internal JavaCellFlavorElement(AwtFlavorElement container, int rowIndex, int colIndex)
			: base("java")
		{
			this.container = container;
			this.rowIndex = rowIndex;
			this.colIndex = colIndex;
		}

		public override bool Valid
		{
			get
			{
				return container.Valid;
			}
		}

		public JavaObjectWrapper JavaObject { get { return Jow; } }

		public override Rectangle ElementRectangle
		{
			get
			{
				return GetCellRect();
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
				// A cell partly scrolled out of the container's clipped area still counts as
				// visible as long as the rectangles intersect.
				var containerRect = Container.ClippedRectangle;
				var cellRect = GetCellRect();
				return cellRect.IntersectsWith(containerRect);
			}
		}

		internal AwtFlavorElement Container { get { return container; } }

		private JavaObjectWrapper Jow
		{
			get
			{
				if (_jow == null)
				{
					// Only the first element of the result is used; a result that is not a wrapper
					// becomes null.
					_jow = container.JavaObject.InvokeGetItemProperty("cellobject", rowIndex, colIndex)[0]
						as JavaObjectWrapper;
				}
				return _jow;
			}
		}

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.Cell;
			capabilities = new string[0];
			preferredCap = "cell";
		}

		public override void GetDynamicDescriptors(
			out IList<AttributeDescriptor> attributes,
			out IList<ActionDescriptor> actions)
		{
			// Base descriptors come first, then the cell object's own attributes and actions are
			// appended.
			base.GetDynamicDescriptors(out attributes, out actions);
			if (Jow != null)
			{
				Jow.GetDynamicAttributesAndActions(attributes, actions, true);
			}
		}

		public override bool EnsureVisible()
		{
			try
			{
				// Any failure of the Java call is reported as false rather than thrown.
				container.JavaObject.InvokeSpecial("ensurevisible", rowIndex, colIndex);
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
				return container.JavaObject.InvokeGetItemProperty("celltext", rowIndex, colIndex)[0];
			}
			else if (name == "rowindex")
			{
				return rowIndex;
			}
			else if (name == "columnindex")
			{
				return colIndex;
			}
			else if (name == "selected")
			{
				return IsCellSelected();
			}
			else if (name == "javaobject")
			{
				return Jow;
			}
			else if (name == "cellrenderercomp")
			{
				return container.JavaObject.InvokeGetItemProperty("cellrenderercomp", rowIndex, colIndex)[0];
			}
			// Names not handled above are looked up on the cell's Java object, or yield null when
			// there is none.
			if (Jow != null)
			{
				return Jow.GetPropertyCascaded(name);
			}
			return null;
		}

		public override object InvokeAction(Element element, string name, object[] args)
		{
			if (name == "select")
			{
				AssertArgumentTypes(new Type[] { }, args);
				// changeSelection is called with its toggle flag set, so calling it on a selected
				// cell would flip it off; the check keeps "select" idempotent.
				if (!IsCellSelected())
				{
					container.JavaObject.InvokeMethod("changeSelection", rowIndex, colIndex, true, false);
				}
				return null;
			}
			else if (Jow != null)
			{
				return Jow.Invoke(name, args);
			}
			else
			{
				throw new NotSupportedException();
			}
		}

		public override void SetAttributeValue(Element element, string name, object value)
		{
			if (name == "selected")
			{
				AssertArgumentType(typeof(bool), value);
				var sel = (bool)value;
				// Same toggle rule: the call is made only when the requested state differs from
				// the current one.
				if (sel != IsCellSelected())
				{
					container.JavaObject.InvokeMethod("changeSelection", rowIndex, colIndex, true, false);
				}
			}
			else if (Jow != null)
			{
				Jow.SetPropertyCascaded(name, value);
			}
			else
			{
				throw new NotSupportedException();
			}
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
			// The token holds only row and column, not the table's identity.
			return new object[] { "javacell", rowIndex, colIndex };
		}

		private Rectangle GetCellRect()
		{
			object[] result = container.JavaObject.InvokeGetItemProperty("cellrect", rowIndex, colIndex);
			// The four values are x, y, width and height relative to the table; a cell at (10, 20,
			// 50, 16) in a table at (100, 200) gives (110, 220, 50, 16).
			Rectangle r = new Rectangle((int)(result[0]), (int)(result[1]), (int)(result[2]), (int)(result[3]));
			r.Offset(container.ElementRectangle.Location);
			return r;
		}

		private bool IsCellSelected()
		{
			return (bool)container.JavaObject.InvokeMethod("isCellSelected", rowIndex, colIndex)[0];
		}
	}
}
