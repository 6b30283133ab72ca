using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Ranorex flavor element representing a table row.
	/// </summary>
	public class FxTableRowItemFlavorElement : FlavorElement
	{
		/// <summary>Creates a new table row flavor element</summary>
		/// <remarks>Clipping is set to true as the items are controlled by the table, and
		/// may have more "space" then the one actually visible to the user.</remarks>
		/// <param name="itemObject">The JavaFX node object.</param>
		/// <param name="containerFlavorElement">The JavaFX container node.</param>
		/// <param name="index">Row index.</param>
		/// <param name="itemVisual">Visual row item; null if not visible.</param>
		internal FxTableRowItemFlavorElement(FxFlavorElement containerFlavorElement, object itemObject, FxFlavorElement itemVisual, int index)
			: base("java")
		{
			this.index = index;
			this.itemObject = itemObject as JavaObjectWrapper;
			itemPrimitive = itemObject;
			table = containerFlavorElement;
			this.itemVisual = itemVisual;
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
				// Rows are recycled while scrolling, so the cached visual is checked against the
				// item before its bounds are used.
				EnsureVisualFreshness(false);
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
					// A row without a Java object falls back to the table's validity.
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
					EnsureVisualFreshness(false);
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

		/// <summary>
		/// These internal accessors expose the row's state to other elements of the plugin.
		/// </summary>
		internal int Index
		{
			get { return index; }
		}
		internal JavaObjectWrapper ItemObject
		{
			get { return itemObject; }
		}
		internal FxFlavorElement Table
		{
			get { return table; }
		}
		internal FxFlavorElement ItemVisual
		{
			get { return itemVisual; }
		}

		/// <inheritdoc/>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.Row;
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
				// Check if the cached visual item is visible already
				if(itemVisual != null && itemVisual.CalcVisibility(true))
					return true;
				// Scrolling to the row index lets the table build its row; the refresh with retry
				// then waits for it.
				table.jow.Invoke(FxFlavor.Method_VirtualList_ScrollTo, index);
				EnsureVisualFreshness(true);
				// This reports true even if no visual row was found; only an exception gives
				// false.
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
			if(name == Attributes.Index)
				return index;
			// The selected indices are copied from the Java side and searched for this row, so the
			// cost grows with the selection size.
			if (name == Attributes.Selected)
				return ((ICollection<int>)table.jow.Invoke<JavaObjectWrapper>(FxFlavor.Method_VirtualList_GetSelectionModel)
							.Invoke<JavaObjectWrapper>(FxFlavor.Method_SelectionModel_GetSelectedIndices)
							.GetArrayItems<int>()).Contains(index); // NOTE: might not work this efficiently with multiple selection. 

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
				// Selecting by index alone selects the whole row.
				table.jow.Invoke<JavaObjectWrapper>(FxFlavor.Method_VirtualList_GetSelectionModel)
					.InvokeVoid(FxFlavor.Method_VirtualList_SelectionModel_Select, index);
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
			// The token shares the "fxlistitem" prefix with list items, so a row and a list item
			// with the same value and index give the same values.
			return new object[] { "fxlistitem", itemObject != null ? itemObject.ObjectId : itemPrimitive, index };
		}

		#endregion

		#endregion

		#region Privates

		private void EnsureVisualFreshness(bool retry)
		{
			// The cached visual is replaced by whatever the helper returns, which may be null.
			itemVisual = FxUtil.EnsureVisualFreshness(
				o => o.Invoke<object>(FxFlavor.Method_VirtualList_GetItem), itemPrimitive, itemVisual, table, retry);
		}

		readonly int index;
		readonly JavaObjectWrapper itemObject;
		readonly FxFlavorElement table;
		readonly object itemPrimitive;
		FxFlavorElement itemVisual;
		
		#endregion
	}
}
