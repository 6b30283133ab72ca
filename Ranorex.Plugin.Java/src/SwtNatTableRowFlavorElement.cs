/*
 * Represents one NatTable row by its row position. Apart from index, every attribute is a
 * constant: checked and selected read false, and image, itemid and unknown names read null. The
 * row rectangle takes its Y and height from the bounds of column 0 at that row, and its X and
 * width from the client area provider, so it spans the full width. Visible intersects that
 * rectangle, kept in table-relative coordinates, with the table's client area.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// A flavor element for representing a NatTable row item
	/// </summary>
	public class SwtNatTableRowFlavorElement : FlavorElement
	{
		private readonly int index;
		private readonly SwtFlavorElement tableParent;

		/// <summary>
		/// Creates a new SwtNatTableRowFlavorElement instance
		/// </summary>
		internal SwtNatTableRowFlavorElement(
			FlavorElement rootContainerFlavorElement, SwtFlavorElement tableParent, int rowIndex)
			: base("java")
		{
			this.index = rowIndex;
			this.tableParent = tableParent;
		}

		#region FlavorElement Members

		public override Rectangle ElementRectangle
		{
			get
			{
				try
				{
					return CalcItemRect(false);
				}
				catch (Exception e)
				{
					// no possible way to say all is good..
					return Rectangle.Empty;
				}
			}
		}

		public int RowIndex { get { return index; } }

		public override bool IsClientRectangle { get { return false; } }

		public override bool Enabled
		{
			get
			{
				try
				{
					return true;
				}
				catch (Exception e)
				{
					return true;
				}
			}
		}

		public override bool HasFocus { get { return false; } }

		public override bool Valid
		{
			get
			{
				try
				{
					return tableParent.Valid;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		public override bool Visible
		{
			get
			{
				try
				{
					// Both rectangles stay table-relative here, which is why CalcItemRect is
					// called with true. Example: row bounds at y=400 with height 20 against a
					// client area 300 high intersect to empty, so the row is not visible.
					var clip = this.tableParent.jow.Invoke<JavaObjectWrapper>("getClientArea").ToString().ParseRect();
					var itemRect = CalcItemRect(true);
					clip.Intersect(itemRect);
					return !clip.IsEmpty;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		public override bool ForceGeometricSearchAll { get { return false; } }

		internal SwtFlavorElement TableParent { get { return tableParent; } }

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.Row;
			// The javaitem capability is what enables the expanded and itemid branch in
			// GetAttributeValue.
			capabilities = new[] { "javaelement", "javaitem" };
			preferredCap = null;
		}

		public override bool EnsureVisible()
		{
			try
			{
				return true;
			}
			catch (Exception e)
			{
				return false;
			}
		}

		public override void Focus()
		{
		}

		public override object GetAttributeValue(Element element, string name)
		{
			if (name == "index")
			{
				return index;
			}
			else if (name == "checked")
			{
				return false;
			}
			else if (name == "selected")
			{
				return false;
			}
			else if (name == "image")
			{
				return (null);
			}
			else
				if (element.HasCapability("javaitem"))
				{
					if (name == "expanded")
					{
						return false;
					}
					else if (name == "itemid")
					{
						return null;
					}
				}
			return null;
		}

		public override void SetAttributeValue(Element element, string name, object value)
		{
			if (name == "checked")
			{
				FlavorElement.AssertArgumentType(typeof(bool), value);
			}
			throw new NotImplementedException();
		}

		public override object InvokeAction(Element element, string name, object[] args)
		{
			if (name == "select")
			{
				return (null);
			}
			return null;
		}

		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.SearchHierarchy;
			return new LinkedList<FlavorElement>();
		}

		#endregion

		protected override object[] GetRuntimeTokenValues()
		{
			// The "natrow" tag, the table's object id and the row position identify this row.
			return new object[] { "natrow", tableParent.JavaObject.ObjectId, index };
		}

		private Rectangle CalcItemRect(bool client)
		{
			var clientRect = this.tableParent.jow.Invoke<JavaObjectWrapper>("getClientAreaProvider").Invoke<JavaObjectWrapper>("getClientArea").ToString().ParseRect();
			// Column 0 only supplies the row's vertical extent; X and width are overwritten from
			// the client area just below.
			var r1 = this.tableParent.jow.Invoke<JavaObjectWrapper>("getBoundsByPosition", 0, RowIndex);
			var r = r1.ToString().ParseRect();
			r.X = clientRect.X;
			r.Width = clientRect.Width;
			// With client true the rectangle stays table-relative; otherwise it is moved to screen
			// coordinates.
			if (!client)
				r.Offset(this.tableParent.ClientScreenRectangle.Location);
			return r;
		}
	}
}
