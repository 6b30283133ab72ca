/*
 * Represents one entry of an SWT List as an element identified by its index in that list. Text and
 * selection are read or changed by calling Java methods with that index, some on the list wrapper
 * passed in and some on the container's own wrapper. The rectangle is derived from the container's
 * client screen rectangle, the list's top index and its item height, and Visible is simply a
 * non-empty rectangle. Validity follows the container, and selection changes choose between
 * setSelection and select/deselect from the list's SINGLE or MULTI style bits.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Plugin;

namespace Ranorex.Plugin
{
	public class SwtListItemFlavorElement : FlavorElement
	{
		/// <summary>
		/// Zero-based position of the item; it is passed to every per-item Java call and also
		/// drives the scroll offset in GetItemScrolledYOffset.
		/// </summary>
		private readonly int index;
		/// <summary>
		/// Used for getItem, setSelection, select and deselect, while isSelected, setTopIndex and
		/// all geometry calls go through the container's own wrapper.
		/// </summary>
		private readonly JavaObjectWrapper listObject;
		private readonly SwtFlavorElement containerFlavorElement;

		internal SwtListItemFlavorElement(JavaObjectWrapper jow, SwtFlavorElement containerFlavorElement, int index)
			: base("java")
		{
			this.index = index;
			this.listObject = jow;
			this.containerFlavorElement = containerFlavorElement;
		}

		#region FlavorElement Members

		/// <summary>
		/// Any failure of the remote geometry calls surfaces as Rectangle.Empty rather than an
		/// exception.
		/// </summary>
		public override Rectangle ElementRectangle
		{
			get
			{
				try
				{
					return CalcItemRect();
				}
				catch (Exception)
				{
					return Rectangle.Empty;
				}
			}
		}

		public override bool IsClientRectangle { get { return false; } }

		public override bool Enabled { get { return true; } }

		public override bool HasFocus { get { return false; } }

		public override bool Valid
		{
			get
			{
				try
				{
					return containerFlavorElement.Valid;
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
					// An item scrolled above or below the client area yields an empty rectangle,
					// so this also reports it as not visible.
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

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.ListItem;
			capabilities = new string[0];
			preferredCap = null;
		}

		public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
		{
			attributes = new List<AttributeDescriptor>();
			actions = new List<ActionDescriptor>();

		}

		public override bool EnsureVisible()
		{
			try
			{
				// Scrolls so that this item becomes the top row of the list; a failing Java call
				// reports false instead of throwing.
				containerFlavorElement.jow.Invoke<object>("setTopIndex", index);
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
				return listObject.Invoke<string>("getItem", index);
			}
			else if (name == "index")
			{
				return index;
			}
			else if (name == "selected")
			{
				return containerFlavorElement.jow.Invoke<bool>("isSelected", index);
			}
			// Any other attribute name yields null.
			return null;
		}

		public override object InvokeAction(Element element, string name, object[] args)
		{
			if (name == "select")
			{
				// SINGLE is tested first, and a style with neither bit changes nothing but still
				// returns null.
				int style = containerFlavorElement.GetWidgetStyle();
				if ((style & SWT.SINGLE) > 0)
					listObject.Invoke<object>("setSelection", index);
				else if ((style & SWT.MULTI) > 0)
					listObject.Invoke<object>("select", index);
				return null;
			}
			throw new NotImplementedException("Not supported");
		}

		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.SearchHierarchy;
			return new LinkedList<FlavorElement>();
		}

		public override void SetAttributeValue(Element element, string name, object value)
		{
			if (name == "selected")
			{
				// The value must be a bool before it is cast below.
				FlavorElement.AssertArgumentType(typeof(bool), value);
				int style = containerFlavorElement.GetWidgetStyle();
				if ((style & SWT.SINGLE) > 0)
				{
					// True selects this item; false passes -1, which names no item, instead of
					// this index.
					listObject.Invoke<object>("setSelection", ((bool)value) ? index : -1);
				}
				else if ((style & SWT.MULTI) > 0)
				{
					if ((bool)value)
						listObject.Invoke<object>("select", index);
					else
						listObject.Invoke<object>("deselect", index);
				}
			}
		}


		protected override object[] GetRuntimeTokenValues()
		{
			// Tag, list object id and index together identify the item across later lookups.
			return new object[] { "swtlistitem", listObject.ObjectId, index };
		}

		private Rectangle CalcItemRect()
		{
			SwtFlavorElement list = containerFlavorElement;
			var compRect = list.ClientScreenRectangle;
			// The client area is relative to the list and arrives as a Java object whose string
			// form is parsed into a rectangle.
			var clientRect = list.jow.Invoke<JavaObjectWrapper>("getClientArea").ToString().ParseRect();
			int itemHeight;
			int itemScrolledOffsetY = GetItemScrolledYOffset(list, out itemHeight);
			// Example: top index 3, item height 20, index 5 gives offset 40; index 2 gives -20 and
			// an empty rectangle. An item whose top lies inside the client area counts even if its
			// bottom is clipped.
			if (itemScrolledOffsetY > clientRect.Height || itemScrolledOffsetY < 0)
				return Rectangle.Empty;

			clientRect.Offset(0, itemScrolledOffsetY);
			clientRect.Height = itemHeight;

			// Shifts from list-relative to screen coordinates using the container's client screen
			// origin.
			clientRect.Offset(compRect.X, compRect.Y);
			return clientRect;
		}

		private int GetItemScrolledYOffset(JavaBaseFlavorElement list, out int itemHeight)
		{
			int topIdx = list.jow.Invoke<int>("getTopIndex");
			itemHeight = list.jow.Invoke<int>("getItemHeight");
			return (index - topIdx) * itemHeight;
		}

		#endregion
	}
}
