/*
 * Represents one node of a tree widget as its own element. It holds the containing AWT element,
 * the tree's Java object taken from that element, and the node's Java object. Screen bounds are
 * the node's position, plus the tree canvas origin, plus the container's screen location.
 * Visibility, selection, "select" and making the node visible go through the tree object, while
 * label and expansion go through the node itself. Only "expanded" can be written.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Flavor element for subitems of widgets
	/// </summary>
	public class OraTreeItemFlavorElement : FlavorElement
	{
		readonly AwtFlavorElement container;
		readonly JavaObjectWrapper treeObject;
		readonly JavaObjectWrapper itemObject;

		internal OraTreeItemFlavorElement(AwtFlavorElement container, JavaObjectWrapper itemObject)
			: base("java")
		{
			this.container = container;
			// The tree object is captured once from the container at construction and is reused
			// for every tree-level call.
			this.treeObject = container.JavaObject;
			this.itemObject = itemObject;
		}

		/// <inheritdoc />
		override public bool Valid
		{
			get { return container.Valid; }
		}

		/// <inheritdoc />
		override public Rectangle ElementRectangle
		{
			get
			{
				// Example: a node at (5,40) sized 80x16, with canvas origin (0,-20) and the
				// container at screen (100,100), gives (105,120,80,16).
				Size size = (Size)itemObject.InvokeGetProperty("getSize");
				Point pos = new Point((int)itemObject.InvokeGetProperty("getX"), (int)itemObject.InvokeGetProperty("getY"));
				Rectangle res = new Rectangle(pos, size);
				int xx = (int)treeObject.InvokeGetProperty("getCanvasOriginX");
				int yy = (int)treeObject.InvokeGetProperty("getCanvasOriginY");
				res.Offset(xx, yy);
				res.Offset(container.ElementRectangle.Location);
				return res;
			}
		}

		/// <inheritdoc />
		override public bool Enabled
		{
			get { return true; }
		}

		/// <inheritdoc />
		override public bool HasFocus
		{
			get { return false; }
		}

		/// <inheritdoc />
		override public bool IsClientRectangle
		{
			get { return false; }
		}

		/// <inheritdoc />
		override public bool Visible
		{
			get
			{
				try
				{
					// InvokeMethod returns an array whose first entry holds the Java result; any
					// failure counts as not visible.
					return (bool)treeObject.InvokeMethod("isItemVisible", new object[] { itemObject })[0];
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Gives other code in the assembly the container and node this element was built from.
		/// </summary>
		internal AwtFlavorElement Container
		{
			get { return container; }
		}

		internal JavaObjectWrapper ItemObject
		{
			get { return itemObject; }
		}

		/// <inheritdoc />
		override public void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.TreeItem;
			capabilities = new string[] { };
			preferredCap = "treeitem";
		}

		/// <inheritdoc />
		override public bool EnsureVisible()
		{
			// Asks the tree to scroll the node into view and reports success without checking any
			// result.
			treeObject.InvokeMethod("makeVisible", new object[] { itemObject });
			return true;
		}

		/// <inheritdoc />
		override public object GetAttributeValue(Element element, string name)
		{
			if (name == "text")
				return itemObject.InvokeGetProperty("getLabel") as string;
			// Tree nodes have no check state here, so "checked" is always false.
			if (name == "checked")
				return false;
			if (name == "selected")
			{
				// If the tree has no selection object, or returns something other than a wrapper,
				// the node reports as not selected.
				var selection = treeObject.InvokeGetProperty("getSelection") as JavaObjectWrapper;
				if (selection != null)
					return (bool)selection.InvokeMethod("isSelected", new object[] { itemObject })[0];
				return false;
			}
			if (name == "expanded")
				return (bool)itemObject.InvokeGetProperty("isExpanded");
			// Attribute names not handled above yield null.
			return null;
		}

		/// <inheritdoc />
		override public object InvokeAction(Element element, string name, object[] args)
		{
			if (name == "select")
			{
				FlavorElement.AssertArgumentTypes(new Type[] { }, args);
				// "select" takes no arguments. If the tree has no selection object, the call does
				// nothing and still returns null.
				var selection = treeObject.InvokeGetProperty("getSelection") as JavaObjectWrapper;
				if (selection != null)
					selection.InvokeMethod("selectItem", new object[] { itemObject });
				return null;
			}
			throw new NotSupportedException("The operation is not supported.");
		}

		/// <inheritdoc />
		override public void SetAttributeValue(Element element, string name, object value)
		{
			if (name == "expanded")
			{
				// The value must be a bool; it is passed to the node's setExpanded.
				AssertArgumentType(typeof(bool), value);
				itemObject.InvokeMethod("setExpanded", new object[] { (bool)value });
				return;
			}
			throw new NotSupportedException("The operation is not supported.");
		}

		/// <inheritdoc />
		override public LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.None;
			return new LinkedList<FlavorElement>();
		}

		/// <inheritdoc />
		override public void Focus()
		{
		}

		/// <inheritdoc />
		override protected object[] GetRuntimeTokenValues()
		{
			// The token holds a fixed tag plus the object ids of both the tree and the node.
			return new object[] { "oratreeitem", treeObject.ObjectId, itemObject.ObjectId };
		}
	}
}
