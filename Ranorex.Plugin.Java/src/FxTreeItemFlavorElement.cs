using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;
using Ranorex.Libs;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Flavor element for a tree item; tree rows are matched to items by the item object, not by
	/// index.
	/// </summary>
	public class FxTreeItemFlavorElement : JavaBaseFlavorElement, IFxVisualItem
	{
		/// <summary>
		/// Creates a new JavaFXTreeItemFlavorElement
		/// </summary>
		/// <param name="tree">The tree this item belongs to</param>
		/// <param name="parentItem">Parent element of this item</param>
		/// <param name="itemObject">The item JavaObjectWrapper</param>
		/// <param name="itemVisual">Visual item; null if not visible.</param>
		/// <param name="index">The index of the item In the item list of the tree</param>
		internal FxTreeItemFlavorElement(FxFlavorElement tree, FxTreeItemFlavorElement parentItem, JavaObjectWrapper itemObject, FxFlavorElement itemVisual, int index)
			: base(itemObject, parentItem, tree.RootContainerFlavorElement)
		{
			// The index is reported as an attribute and token part; scrolling and selection look
			// up the current row instead.
			this.index = index;
			this.itemObject = itemObject;
			this.tree = tree;
			this.parentItem = parentItem;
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
				EnsureVisualFreshness(false);
				if(itemVisual == null) return Rectangle.Empty;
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
					return itemObject != null ?
						(bool)itemObject.InvokeGetSpecialProperty(FxFlavor.Property_Valid)[0] : tree.Valid;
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

		internal JavaObjectWrapper ItemObject
		{
			get{ return itemObject;}
		}
		internal FxFlavorElement TreeParent
		{
			get{ return tree;}
		}

		/// <inheritdoc/>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.TreeItem;
			capabilities = new string[]{};
			// Unlike the other items, the capability depends on the item object and not on a
			// visual being present.
			if(itemObject != null)
			{
				capabilities = new string[]{FlavorCapabilities.Javaelement};
			}
			preferredCap = null;
		}
		
		/// <inheritdoc/>
		public override bool EnsureVisible()
		{
			try
			{
				// Check if the cached visual item is visible already
				if(itemVisual != null && itemVisual.CalcVisibility(true))
					return true;
				// The displayed row of a tree item changes as nodes expand and collapse, so it is
				// looked up each time instead of stored.
				int row = tree.jow.Invoke<int>(FxFlavor.Method_VirtualList_GetRow, jow);
				tree.jow.InvokeVoid(FxFlavor.Method_VirtualList_ScrollTo, row);
				// This reports true even if no visual was found after scrolling; only an exception
				// gives false.
				EnsureVisualFreshness(true);
				return true;
			}
			catch(Exception){ }
			return false;
		}
		
		/// <inheritdoc/>
		public override void Focus()
		{
			// Focus is handled via EOI anyway
		}
		
		/// <inheritdoc/>
		public override object GetAttributeValue(Element element, string name)
		{
			if (name == Attributes.Text)
				return itemObject.Invoke<object>(FxFlavor.Method_TreeView_GetValue).ToString(); 
			if (name == Attributes.Index)
				return index;
			if (name == Attributes.Selected)
			{
				// Selection is read at the item's current row, which changes as nodes expand or
				// collapse.
				int row = tree.jow.Invoke<int>(FxFlavor.Method_VirtualList_GetRow, jow);
				return tree.jow.Invoke<JavaObjectWrapper>(FxFlavor.Method_VirtualList_GetSelectionModel)
							.Invoke<bool>(FxFlavor.Method_SelectionModel_IsSelected, row);
			}
			// Nodes can't be checked.
			if (name == Attributes.Checked)
				return false;
			// No special implementation required!
			if (name == Attributes.Image)
				return null;
			return base.GetAttributeValue(element, name);
		}

		/// <inheritdoc/>
		public override object InvokeAction(Element element, string name, object[] args)
		{
			if(Actions.Select == name)
			{
				tree.jow.Invoke<JavaObjectWrapper>(FxFlavor.Method_VirtualList_GetSelectionModel)
					.InvokeVoid(FxFlavor.Method_VirtualList_SelectionModel_Select, jow);
				return null;
			}

			// Actions other than Select go to the base Java element handling for the item object.
			return base.InvokeAction(element, name, args);
		}

		/// <inheritdoc />
		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.None;
			return new LinkedList<FlavorElement>();
		}

		/// <inheritdoc/>
		protected override object[] GetRuntimeTokenValues()
		{
			return new object[] { "fxtreeitem", itemObject.ObjectId, index };
		}

		#endregion

		#region Privates

		FxFlavorElement itemVisual;
		readonly int index;
		readonly JavaObjectWrapper itemObject;
		readonly FxFlavorElement tree;
		FxTreeItemFlavorElement parentItem;
		
		private void EnsureVisualFreshness(bool retry)
		{
			// Visual tree cells are matched by their tree item, which is why itemObject, not a
			// value, is the key.
			itemVisual = FxUtil.EnsureVisualFreshness(
				o => o.Invoke<object>(FxFlavor.Method_VirtualList_GetTreeItem), itemObject, itemVisual, tree, retry);
		}
		
		#endregion
	}
}
