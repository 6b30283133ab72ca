/*
 * Represents one item inside a Qt graphics view, addressed by its owning view widget plus an index
 * path rather than by an object id of its own. Geometry and state are read as '#'-named
 * pseudo-properties through the view's GetWidgetGfxItemProp with that path. Rectangles come back
 * relative to the view and are shifted by the view's screen position. A QRemoteObject for the item
 * is created lazily from a pointer the view returns, and then serves generic attributes and
 * actions. Most getters turn failures into a fixed fallback value instead of throwing.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;
using Ranorex.QtInjector;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Qt Flavor Element
	/// </summary>
	public class QtGfxItemFlavorElement : FlavorElement
	{
		private readonly QtWidgetFlavorElement parent;
		private readonly int itemType;
		/// <summary>
		/// Path of indices locating the item under the view; it is also hashed into the runtime
		/// token.
		/// </summary>
		private readonly int[] index;

		/// <summary>
		/// Null until EnsureRemoteObjectCreated finds a non-zero item pointer.
		/// </summary>
		private QRemoteObject remoteObject;
		private ObjPtr itemObj;

		internal QtGfxItemFlavorElement(QtWidgetFlavorElement gfxView, int[] index, int itemType)
			: base("qt")
		{
			this.parent = gfxView;
			this.index = index;
			this.itemType = itemType;
		}

		/// <inheritdoc />
		public override Rectangle ElementRectangle
		{
			get
			{
				try
				{
					var bounds = parent.GetWidgetGfxItemProp<Rectangle>("#gfxitemrect", 0, index);
					var viewOffset = parent.ElementRectangle;
					// The item rectangle is view-relative. For example, (10,5,40,20) in a view at
					// screen (300,200) gives (310,205,40,20).
					bounds.Offset(viewOffset.Location);
					return bounds;
				}
				catch (Exception)
				{
					return Rectangle.Empty;
				}
			}
		}

		/// <inheritdoc />
		public override bool IsClientRectangle => false;

		/// <inheritdoc />
		public override bool Enabled
		{
			get
			{
				try
				{
					return parent.GetWidgetGfxItemProp<bool>("#gfxitemenabled", 0, index);
				}
				catch (Exception)
				{
					// If the query fails, the item is reported as enabled.
					return true;
				}
			}
		}

		/// <inheritdoc />
		public override bool HasFocus => parent.GetWidgetGfxItemProp<bool>("#gfxitemfocus", 0, index);

		/// <inheritdoc />
		public override bool Valid
		{
			get
			{
				try
				{
					return parent.Valid;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		/// <inheritdoc />
		public override bool Visible
		{
			get
			{
				try
				{
					if (!parent.Visible)
						return false;

					var bounds = parent.GetWidgetGfxItemProp<Rectangle>("#gfxitemrect", 0, index);
					// A zero-size item is never visible.
					if (bounds.Size == Size.Empty)
						return false;

					// The view rectangle is moved to (0,0) so it shares the item's view-relative
					// coordinates. For example, a 200x100 view and an item at (250,10,20,20) do
					// not intersect, so the item counts as hidden.
					var viewRect = parent.ElementRectangle;
					viewRect.Location = Point.Empty;
					viewRect.Intersect(bounds);
					return !viewRect.IsEmpty;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		/// <inheritdoc />
		public override bool ForceGeometricSearchAll => false;

		internal QtWidgetFlavorElement Container => parent;

		internal int[] ItemPath => index;

		/// <inheritdoc />
		public override void GetElementCapabilities(Core.Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			// Item types 1, 11 and 12 map to Unknown, 10 to Container, and 8 and 9 to Text. Any
			// other value maps to Picture, and no capabilities are reported.
			if (itemType == 1)
			{
				role = Role.Unknown;
			}
			else if (itemType == 10)
			{
				role = Role.Container;
			}
			else if (itemType == 8
			         || itemType == 9)
			{
				role = Role.Text;
			}
			else if (itemType == 11
			         || itemType == 12)
			{
				role = Role.Unknown;
			}
			else
			{
				role = Role.Picture;
			}

			capabilities = Array.Empty<string>();
			preferredCap = null;
		}

		/// <inheritdoc />
		public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
		{
			base.GetDynamicDescriptors(out attributes, out actions);

			// Without an item pointer, only the two fixed descriptors below are added.
			EnsureRemoteObjectCreated();
			if (remoteObject != null)
				remoteObject.AddDynamicAttributesAndActions(attributes, actions);

			attributes.Add(new AttributeDescriptor("Selected", "If the item is selectable, represents the items selected state.", typeof(bool), 9));
			attributes.Add(new AttributeDescriptor("ItemType", "The QGraphicsItem type as returned by the type property.", typeof(int), 101));
		}

		/// <inheritdoc />
		public override object GetAttributeValue(Core.Element element, string name)
		{
			if (name == "caption")
				return parent.GetWidgetGfxItemProp<string>("#gfxitemtext", 0, index);
			if (name == "selected")
				return parent.GetWidgetGfxItemProp<bool>("#gfxitemsel", 0, index);
			if (name == "itemtype")
				return itemType;
			if (name == "name")
				return null; // need to suppress the Control.Name
			// emulate some properties to make replay recording work
			if (element.Role == Role.Text)
			{
				if (name == "selectionlength" || name == "selectionstart")
					return (Int32)0;
			}

			// Names not handled above go to the remote object. With no item pointer they read as
			// null; in the same case setters are ignored and actions return null.
			EnsureRemoteObjectCreated();
			if (remoteObject != null)
				return remoteObject.Get(name);

			return null;
		}

		/// <inheritdoc />
		public override object InvokeAction(Core.Element element, string name, object[] args)
		{
			EnsureRemoteObjectCreated();
			if (remoteObject != null)
				return remoteObject.Invoke(name, args);

			return null;
		}

		/// <inheritdoc />
		public override void SetAttributeValue(Core.Element element, string name, object value)
		{
			EnsureRemoteObjectCreated();
			if (remoteObject != null)
				remoteObject.Set(name, value);
		}

		/// <inheritdoc />
		public override bool EnsureVisible()
		{
			// The request is made by reading a pseudo-property whose result is discarded, so true
			// is returned in every case where the read does not throw.
			parent.GetWidgetGfxItemProp<bool>("#gfxitemensurevisible#", 0, index);
			return true;
		}

		/// <inheritdoc />
		public override void Focus()
		{
		}

		/// <inheritdoc />
		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.None;
			return null;
		}

		/// <inheritdoc />
		protected override object[] GetRuntimeTokenValues()
		{
			// The path is folded with unchecked arithmetic, so long paths wrap instead of
			// throwing. For example, path {2} gives 3*7829 + 2 + 2239 = 25728.
			var hash = 0x03;
			for (int i = 0; i < index.Length; ++i)
				unchecked { hash = hash * 7829 + index[i] + 2239; }
			return new object[] { "qtgfxitem", parent.ElemId, hash };
		}

		private void EnsureRemoteObjectCreated()
		{
			if (remoteObject != null)
				return;

			// A zero pointer leaves remoteObject null, so the lookup is repeated on the next call.
			itemObj = parent.GetWidgetGfxItemProp<ObjPtr>("#gfxitemobj", 0, index);
			if (itemObj.Value != 0)
			{
				// The item is wrapped with a fixed class list of QGraphicsItem and QObject, since
				// no class list is read for it.
				this.remoteObject = new QRemoteObject(itemObj.Value, ["QGraphicsItem", "QObject"], parent.QtBaseProxy);
			}
		}
	}
}
