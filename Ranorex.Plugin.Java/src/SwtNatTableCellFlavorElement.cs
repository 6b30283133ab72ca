/*
 * Represents one NatTable cell, addressed by column and row position on the table's Java object.
 * Config labels and display mode are fetched once in the constructor and cached as strings, so
 * isheader and selected reflect the state at creation. Text and any other attribute are read live
 * through getCellByPosition on each call. Bounds come from getBoundsByPosition shifted by the
 * table's client screen origin, and validity follows the table element.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	public class SwtNatTableCellFlavorElement : FlavorElement
	{
		private readonly int rowIndex;
		private readonly int colIndex;
		/// <summary>
		/// Both cached strings default to empty so the substring tests in GetAttributeValue never
		/// work on null.
		/// </summary>
		private readonly string labels = "";
		private readonly string displayMode = "";
		private readonly SwtFlavorElement tableParent;

		#region Construction and Destruction

		internal SwtNatTableCellFlavorElement(
			FlavorElement rootContainerFlavorElement, SwtFlavorElement tableParent, int rowIndex, int colIndex)
			: base("java")
		{
			this.colIndex = colIndex;
			this.rowIndex = rowIndex;
			this.tableParent = tableParent;
			// Every Java call in this class passes the column before the row.
			JavaObjectWrapper jow = tableParent.jow.Invoke<JavaObjectWrapper>("getConfigLabelsByPosition", colIndex, rowIndex);
			// A null display mode becomes an empty string, which makes selected read false.
			displayMode = tableParent.jow.Invoke<object>("getDisplayModeByPosition", colIndex, rowIndex)?.ToString() ?? "";
			this.labels = jow != null ? jow.ToString() : "";
		}
		#endregion // #region Construction and Destruction

		#region FlavorElement Members
		public override Rectangle ElementRectangle
		{
			get
			{
				try
				{
					return CalcItemRect();
				}
				catch (Exception e)
				{
					// no possible way to say all is good..
					return Rectangle.Empty;
				}
			}
		}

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
					// Any non-empty bounds count as visible; the rectangle is not compared with
					// the table's client area.
					var visibleRect = CalcItemRect();
					return !visibleRect.IsEmpty;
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
			role = Role.Cell;
			capabilities = new string[0];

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
			if (name == "text")
			{
				// The cell object is fetched again on each call, so the value is current rather
				// than cached.
				JavaObjectWrapper cell = GetCellData();
				return cell.Invoke<object>("getDataValue"); // getDataValue
			}
			else if (name == "rowindex")
			{
				return rowIndex;
			}
			else if (name == "columnindex")
			{
				return colIndex;
			}
			else if (name == "isheader")
			{
				// Case-insensitive substring test on the cached label text, so any label
				// containing "header" in any case marks the cell as a header.
				return this.labels.ToLowerInvariant().Contains("header");
			}
			else if (name == "selected")
			{
				// Case-sensitive test on the display mode captured at construction, so a later
				// selection change is not seen by this instance.
				return displayMode.Contains("SELECT");
			}
			else if (name == "image")
			{
				return (null);
			}
			// Unrecognised names fall through to a generic property lookup on the live cell
			// object.
			return this.GetCellData().GetProperty(name);
		}

		public override void SetAttributeValue(Element element, string name, object value)
		{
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

		public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
		{
			// Base descriptors are filled first and the cell adds to the same lists; a failure
			// there is swallowed so the base descriptors are still returned.
			base.GetDynamicDescriptors(out attributes, out actions);

			//add dynamic descriptors from the cell data value
			JavaObjectWrapper cell = this.GetCellData();
			try
			{
				cell.GetDynamicAttributesAndActions(attributes, actions, false);
			}
			catch (Exception ex)
			{
			}
		}

		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.SearchHierarchy;
			return new LinkedList<FlavorElement>();
		}

		#endregion

		protected override object[] GetRuntimeTokenValues()
		{
			// Column and row are both part of the token, in that order, together with the table's
			// object id.
			return new object[] { "cell", tableParent.jow.ObjectId, colIndex, rowIndex };
		}

		private JavaObjectWrapper GetCellData()
		{
			return this.tableParent.jow.Invoke<JavaObjectWrapper>("getCellByPosition", colIndex, rowIndex);
		}

		private Rectangle CalcItemRect()
		{
			var bounds = this.tableParent.jow.Invoke<JavaObjectWrapper>("getBoundsByPosition", colIndex, rowIndex).ToString().ParseRect();
			// The bounds are relative to the table's client area, so they are shifted by its
			// screen location.
			bounds.Offset(this.tableParent.ClientScreenRectangle.Location);
			return bounds;
		}
	}
}
