using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Ranorex flavor element representing a list item.
	/// </summary>
	public class FxListItemFlavorElement : FlavorElement, IFxVisualItem
	{
		/// <summary>Creates a new JavaFXListItemFlavorElement</summary>
		/// <param name="itemObject">The JavaFX node object.</param>
		/// <param name="containerFlavorElement">The JavaFX container node.</param>
		/// <param name="index">List Item index.</param>
		/// <param name="itemVisual">Visual list item; null if not visible.</param>
		internal FxListItemFlavorElement(FxFlavorElement containerFlavorElement, object itemObject, FxFlavorElement itemVisual, int index)
			: base("java")
		{
			this.index = index;
			// The item may be a plain value rather than a Java object; then itemObject is null and
			// itemPrimitive carries it for text, token and visual matching.
			this.itemObject = itemObject as JavaObjectWrapper;
			itemPrimitive = itemObject;
			list = containerFlavorElement;
			this.itemVisual = itemVisual;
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
				// Virtualized cells get recycled while scrolling, so the cached visual is checked
				// against the item before its bounds are used.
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
					// Without a Java object to ask, validity falls back to the list, so a plain
					// value stays valid as long as its list does.
					return itemObject != null ?
						(bool)itemObject.InvokeGetSpecialProperty(FxFlavor.Property_Valid)[0] : list.Valid;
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
					// A null visual means the item is scrolled out of view and no cell currently
					// shows it.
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
			role = Role.ListItem;
			capabilities = new string[]{};
			// The Java element capability is only offered while a visual node exists, because
			// attributes and actions beyond these are served by it.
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

			// These out parameters are replaced by the visual's lists; when there is no visual the
			// empty lists stay.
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
				// Scrolling makes the list create a cell for the index; the refresh with retry
				// then waits for that cell to appear.
				list.jow.Invoke(FxFlavor.Method_VirtualList_ScrollTo, index);
				EnsureVisualFreshness(true);
				// This reports true even if no visual was found after scrolling; only an exception
				// gives false.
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
				// A Label item supplies its own text; otherwise the label text of the visual cell
				// is preferred over the item's string form.
				if(itemObject != null && itemObject.IsClass(FxFlavor.Label))
				{
					return itemObject.Invoke<string>(FxFlavor.Method_Label_GetText);
				}
				else if(itemVisual != null)
				{
					var label = itemVisual.jow.Invoke<string>(FxFlavor.Method_Label_GetText);
					if(!string.IsNullOrEmpty(label))
						return label;
				}

				// Reached when the visual has no label text or no visual exists, so a scrolled-out
				// item still yields text.
				return itemObject != null ? itemObject.Invoke<string>(FxFlavor.Method_Object_ToString) : itemPrimitive.ToString();
			}

			if(name == Attributes.Index)
				return index;
			// Selection is asked of the list's selection model by index, so it works without a
			// visual cell.
			if (name == Attributes.Selected)
				return list.jow.Invoke<JavaObjectWrapper>(FxFlavor.Method_VirtualList_GetSelectionModel)
							.Invoke<bool>(FxFlavor.Method_SelectionModel_IsSelected, index);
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
				list.jow.Invoke<JavaObjectWrapper>(FxFlavor.Method_VirtualList_GetSelectionModel)
					.InvokeVoid(FxFlavor.Method_VirtualList_SelectionModel_Select, index);
				return null;
			}

			// Only Select is supported; every other action name throws.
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
			// The token combines the Java object id, or the plain value, with the index, so equal
			// values at different indices stay distinct.
			return new object[] { "fxlistitem", itemObject != null ? itemObject.ObjectId : itemPrimitive, index };
		}

		#endregion
		
		#endregion

		#region Privates

		private void EnsureVisualFreshness(bool retry)
		{
			// The cached visual is replaced by whatever the helper returns, which may be null.
			itemVisual = FxUtil.EnsureVisualFreshness(
				o => o.Invoke<object>(FxFlavor.Method_VirtualList_GetItem), itemPrimitive, itemVisual, list, retry);
		}
		
		readonly int index;
		readonly JavaObjectWrapper itemObject;
		readonly object itemPrimitive;
		readonly FxFlavorElement list;
		/// <summary>
		/// Not readonly, because the freshness check swaps in a new visual or null.
		/// </summary>
		FxFlavorElement itemVisual;
		
		#endregion
	}
}
