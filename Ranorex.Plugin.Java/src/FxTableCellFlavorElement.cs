using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Ranorex flavor element representing a table cell.
	/// </summary>
	public class FxTableCellFlavorElement : FlavorElement, IFxVisualItem
	{
		/// <summary>Creates a new table cell flavor element</summary>
		/// <remarks>Clipping is set to true as the items are controlled by the table, and
		/// may have more "space" then the one actually visible to the user.</remarks>
		/// <param name="table">The JavaFX table node.</param>
		/// <param name="itemObject">The JavaFX node object.</param>
		/// <param name="itemVisual">Visual list item; null if not visible.</param>
		internal FxTableCellFlavorElement(FxFlavorElement table, object itemObject, FxFlavorElement itemVisual, FxTableRowItemFlavorElement row, JavaObjectWrapper columnObject, int rowIndex, int colIndex)
			: base("java")
		{
			// The row reference is stored but not read by any member of this class.
			this.rowIndex = rowIndex;
			this.colIndex = colIndex;
			this.row = row;
			this.itemObject = itemObject as JavaObjectWrapper;
			itemPrimitive = itemObject;
			this.table = table;
			this.itemVisual = itemVisual;
			this.columnObject = columnObject;
		}
		
		/// <summary>
		/// Visual item; null if not visible.
		/// </summary>
		public FxFlavorElement VisualItem
		{
			get { return itemVisual; }
		}
		
		#region Overrides of FlavorElement

		/// <summary>
		/// Gets the screen-coordinates of the element. Client rectangle
		/// if <see cref="Ranorex.Core.FlavorElement.IsClientRectangle"/> is true.
		/// </summary>
		public override Rectangle ElementRectangle
		{
			get
			{
				// Unlike list and row items, the cell does not refresh its visual here, so the
				// bounds come from the visual given at construction.
				if(itemVisual == null)
					return Rectangle.Empty;
				return itemVisual.ElementRectangle;
			}
		}

		/// <summary>
		/// Returns true if the rectangle returned in <see cref="Ranorex.Core.FlavorElement.ElementRectangle"/> represents a client area.
		/// Returns false if the rectangle is not a client area or if the information is not available.
		/// </summary>
		public override bool IsClientRectangle
		{
			get { return false; }
		}

		/// <summary>
		/// Gets whether the element may receive input, i.e. is enabled.
		/// </summary>
		public override bool Enabled
		{
			get { return true; }
		}

		/// <summary>
		/// Gets whether the element has the focus.
		/// </summary>
		public override bool HasFocus
		{
			get { return false; }
		}

		/// <inheritdoc/>
		public override bool Valid
		{
			get
			{
				try
				{
					// A cell without a Java object falls back to the table's validity.
					return itemObject != null ?
						(bool)itemObject.InvokeGetSpecialProperty(FxFlavor.Property_Valid)[0] : table.Valid;
				}
				catch(Exception)
				{
					return false;
				}
			}
		}

		/// <inheritdoc/>
		public override bool Visible
		{
			get
			{
				try
				{
					// A null visual means the cell was not rendered when this element was created;
					// it never changes, since itemVisual is readonly.
					return itemVisual != null ? itemVisual.Visible : false;
				}
				catch(Exception)
				{
					return false;
				}
			}
		}

		/// <inheritdoc/>
		public override bool ForceGeometricSearchAll
		{
			get { return false; }
		}

		/// <inheritdoc/>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.Cell;
			capabilities = new string[]{};
			if(itemVisual != null)
			{
				capabilities = new string[]{FlavorCapabilities.Javaelement};
			}
			preferredCap = null;
		}

		/// <inheritdoc/>
		public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
		{
			attributes = new List<AttributeDescriptor>();
			actions = new List<ActionDescriptor>();

			if(itemVisual != null)
				itemVisual.GetDynamicDescriptors(out attributes, out actions);
		}

		/// <inheritdoc/>
		public override bool EnsureVisible()
		{
			try
			{
				// Returns true without scrolling; the cell relies on the visual it was created
				// with.
				return true;
			}
			catch(Exception)
			{
			}
			return false;
		}

		/// <summary>
		/// Puts the element into focus if it is not in focus already.
		/// </summary>
		public override void Focus()
		{
			// Focus is handled via EOI anyway
		}

		/// <inheritdoc/>
		public override object GetAttributeValue(Element element, string name)
		{
			if(name == Attributes.Text)
			{
				// A Java cell value is asked through its text method; a plain value uses its
				// string form.
				return itemObject == null ? (itemPrimitive == null ? null : itemPrimitive.ToString()) : itemObject.Invoke<string>(FxFlavor.Method_GetText);
			}

			if(name == Attributes.Rowindex)
				return rowIndex;
			if(name == Attributes.Columnindex)
				return colIndex;
			if(name == Attributes.Isheader)
				return false;
			// Cell selection needs both the row index and the column object, matching the
			// two-argument select below.
			if (name == Attributes.Selected)
				return table.jow.Invoke<JavaObjectWrapper>(FxFlavor.Method_VirtualList_GetSelectionModel)
							.Invoke<bool>(FxFlavor.Method_SelectionModel_IsSelectedXY, rowIndex, columnObject);
			// No special implementation required!
			if (name == Attributes.Image)
				return null;

			// Pass it on to the visual item.
			if (itemVisual == null)
				return null;
			return itemVisual.GetAttributeValue(element, name);
		}

		/// <inheritdoc/>
		public override object InvokeAction(Element element, string name, object[] args)
		{
			if(Actions.Select == name)
			{
				table.jow.Invoke<JavaObjectWrapper>(FxFlavor.Method_VirtualList_GetSelectionModel)
					.InvokeVoid(FxFlavor.Method_VirtualList_SelectionModel_Select, rowIndex, columnObject);
				return null;
			}

			throw new NotImplementedException("Not supported");
		}

		/// <inheritdoc />
		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.None;
			return new LinkedList<FlavorElement>();
		}

		/// <summary>
		/// Sets the specified value at the specified attribute.
		/// </summary>
		/// <param name="element">Current element.</param>
		/// <param name="name">Attribute name.</param>
		/// <param name="value">Attribute value.</param>
		public override void SetAttributeValue(Element element, string name, object value)
		{
			// We removed access to properties via names. Properties of item nodes are not really part of the "API",
			// very unlikely to be used directly by users, and can just be implemented on request.
			// Implementing the whole property sub-system for the rare cases where this is needed as well would require
			// much more generic implementation of access to properties.
			throw new NotImplementedException();
		}

		#region Implementation

		/// <inheritdoc/>
		protected override object[] GetRuntimeTokenValues()
		{
			// The token holds both indices, so cells with equal values in one row or column stay
			// distinct.
			return new object[] { "fxcellitem", itemObject != null ? itemObject.ObjectId : itemPrimitive, rowIndex, colIndex };
		}

		#endregion

		#endregion

		#region Privates

		readonly int rowIndex;
		readonly JavaObjectWrapper itemObject;
		readonly object itemPrimitive;
		readonly FxFlavorElement table;
		/// <summary>
		/// Readonly, so this cell never picks up a recycled or newly created visual.
		/// </summary>
		readonly FxFlavorElement itemVisual;
		private readonly JavaObjectWrapper columnObject;
		/// <summary>
		/// Stored and returned as the column index attribute; nothing here changes it.
		/// </summary>
		private int colIndex;
		FxTableRowItemFlavorElement row;
		
		#endregion
	}
}
