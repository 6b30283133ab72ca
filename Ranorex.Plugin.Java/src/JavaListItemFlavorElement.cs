/*
 * Represents one item of a Java list and picks one of two paths by the container's MappedClazz. A
 * native java.awt.List is driven through its own methods (getItem, isIndexSelected, select,
 * deselect, makeVisible), with item geometry from the Win32 list box; any other list goes through
 * special properties and selection-interval methods. The item's own Java object is fetched on
 * first use and kept in _jow; attributes and actions not handled here are forwarded to it, and
 * NotSupportedException is thrown when it is null. Validity follows only the container.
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
	/// A java item contained in a list
	/// </summary>
	public class JavaListItemFlavorElement : FlavorElement
	{
		readonly AwtFlavorElement container;
		/// <summary>
		/// The index is fixed at construction; if items are inserted or removed, the element refers
		/// to whichever item now sits at that position.
		/// </summary>
		readonly int itemIndex;

		JavaObjectWrapper _jow;

		internal JavaListItemFlavorElement(AwtFlavorElement container, int itemIndex)
			: base("java")
		{
			this.container = container;
			this.itemIndex = itemIndex;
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
				// An AWT list is a native control, so item geometry comes from the Win32 list box,
				// not from Java.
				if (container.MappedClazz == "java.awt.List")
				{
					// The native rectangle is relative to the list, so adding the list's screen
					// location yields screen coordinates; an item at (0, 32) in a list at (200,
					// 100) ends up at (200, 132).
					var awtElementRect = GetRectFromWin32();
					var parentCellRect = container.ElementRectangle;
					awtElementRect.Offset(parentCellRect.Location);
					return awtElementRect;
				}
				else
				{
					object[] result = container.JavaObject.InvokeGetSpecialProperty("listitemrect", itemIndex);
					Rectangle r = new Rectangle((int)(result[0]), (int)(result[1]), (int)(result[2]), (int)(result[3]));
					var parentCellRect = container.ElementRectangle;
					r.Offset(parentCellRect.Location);
					return r;
				}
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
				if (container.MappedClazz == "java.awt.List")
				{
					//awt
					var itemRect = container.ElementRectangle;
					var rect = GetRectFromWin32();
					// The native rectangle is relative to the list, so it is tested against a
					// list-sized rectangle at the origin.
					return rect.IntersectsWith(new Rectangle(0, 0, itemRect.Width, itemRect.Height));
				}
				else
				{
					// For example, with first 3 and last 8 shown, items 3 through 8 are visible
					// and items 2 or 9 are not.
					var firstVisible = (int)container.JavaObject.InvokeMethod("getFirstVisibleIndex")[0];
					var lastVisible = (int)container.JavaObject.InvokeMethod("getLastVisibleIndex")[0];
					// An item is visible only when inside the range the list reports as shown,
					// both ends included.
					return firstVisible <= itemIndex && !(itemIndex > lastVisible);
				}
			}
		}

		JavaObjectWrapper Jow
		{
			get
			{
				// The item object is read once and kept, so later changes to the item are not
				// reflected; a null result is not cached, so the lookup is repeated on every
				// access until it returns an object.
				if (_jow == null)
				{
					_jow = container.JavaObject.InvokeGetSpecialProperty("listitemobject", itemIndex)[0] as JavaObjectWrapper;
				}
				return _jow;
			}
		}

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.ListItem;
			capabilities = new string[0];
			preferredCap = "listitem";
		}

		public override void GetDynamicDescriptors(
			out IList<AttributeDescriptor> attributes,
			out IList<ActionDescriptor> actions)
		{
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
				// Each list type scrolls through its own method; an exception from either call
				// makes EnsureVisible return false instead of throwing.
				if (container.MappedClazz == "java.awt.List")
				{
					container.JavaObject.InvokeMethod("makeVisible", itemIndex);
				}
				else
				{
					container.JavaObject.InvokeMethod("ensureIndexIsVisible", itemIndex);
				}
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
				if (container.MappedClazz == "java.awt.List")
				{
					return container.JavaObject.InvokeMethod("getItem", itemIndex)[0];
				}
				else
				{
					return container.JavaObject.InvokeGetSpecialProperty("listitemtext", itemIndex)[0];
				}
			}
			else if (name == "index")
			{
				return itemIndex;
			}
			else if (name == "selected")
			{
				// The AWT path returns the Java result unboxed as it comes, while the other path
				// casts to bool and throws if the value is not a boolean.
				if (container.MappedClazz == "java.awt.List")
				{
					return container.JavaObject.InvokeMethod("isIndexSelected", itemIndex)[0];
				}
				else
				{
					return (bool)container.JavaObject.InvokeMethod("isSelectedIndex", itemIndex)[0];
				}
			}
			else if (name == "javaobject")
			{
				return Jow;
			}
			// Names not handled above go to the item's Java object, or yield null when there is
			// none.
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
				if (container.MappedClazz == "java.awt.List")
				{
					container.JavaObject.InvokeMethod("select", itemIndex);
				}
				else
				{
					// Adds this item to the existing selection rather than replacing it.
					container.JavaObject.InvokeMethod("addSelectionInterval", itemIndex, itemIndex);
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
				// Unlike cells, selection is set by explicit select or deselect calls, and by
				// adding or removing a one-item interval, so the current state need not be read
				// first.
				if (container.MappedClazz == "java.awt.List")
				{
					if (sel)
					{
						container.JavaObject.InvokeMethod("select", itemIndex);
					}
					else
					{
						container.JavaObject.InvokeMethod("deselect", itemIndex);
					}
				}
				else
				{
					if (sel)
					{
						container.JavaObject.InvokeMethod("addSelectionInterval", itemIndex, itemIndex);
					}
					else
					{
						container.JavaObject.InvokeMethod("removeSelectionInterval", itemIndex, itemIndex);
					}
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
			// The token holds only the index, so list items are told apart by position alone.
			return new object[] { itemIndex };
		}

		private Rectangle GetRectFromWin32()
		{
			// The window handle passes through int before becoming an IntPtr, and the rectangle
			// returned is relative to the list box.
			Rectangle result = new Rectangle();
			// The list's window handle comes from Java and is turned into an IntPtr through int.
			Ranorex.Core.WinApi.CommonControls.GetListBoxItemRect(new IntPtr((int)container.JavaObject.InvokeGetSpecialProperty("hwnd") [0]), itemIndex, out result);
			return result;
		}
	}
}
