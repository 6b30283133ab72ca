/*
 * Represents one row of a Qt item view widget, identified by the parent view and a row index. All
 * data is fetched by reading '#'-prefixed pseudo-properties through the view's GetWidgetItemProp,
 * passing the index together with two zero arguments. Item rectangles are view-relative and are
 * shifted by the view's screen position. Attributes and the select action are answered only when
 * the element's role is ListItem, and writing attributes is not supported.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Represents a list item in a <see cref="QtWidgetFlavorElement"/>
	/// </summary>
	public class QtListItemFlavorElement : FlavorElement
	{
		private readonly QtWidgetFlavorElement parent;
		private readonly int index;

		internal QtListItemFlavorElement(QtWidgetFlavorElement listView, int index)
			: base("qt")
		{
			this.parent = listView;
			this.index = index;
		}

		/// <inheritdoc />
		public override Rectangle ElementRectangle
		{
			get
			{
				try
				{
					// For example, a row at (0,40,120,18) in a view at screen (50,60) yields
					// (50,100,120,18).
					var bounds = parent.GetWidgetItemProp<Rectangle>("#itemrect", 0, index, 0);
					var viewOffset = parent.ElementRectangle;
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
					return parent.GetWidgetItemProp<bool>("#itemenabled", 0, index, 0);
				}
				catch (Exception)
				{
					// Unlike the graphics item, a failed query reports the row as disabled.
					return false;
				}
			}
		}

		/// <inheritdoc />
		public override bool HasFocus => false;
		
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
					// The row must be visible itself and its view must be visible too; any failure
					// counts as hidden.
					return parent.Visible && parent.GetWidgetItemProp<bool>("#itemvisible", 0, index, 0);
				}
				catch (Exception)
				{
					return false;
				}
			}
		}
		
		/// <inheritdoc />
		public override void GetElementCapabilities(Core.Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.ListItem;
			capabilities = ["qtitem"];
			preferredCap = null;
			
			// A non-null check state, whatever its value, marks the item as checkable.
			if (this.parent.GetWidgetItemProp<object>("#itemchecked", 0, index, 0) != null)
				capabilities = ["checkable","qtitem"];
		}

		/// <inheritdoc />
		public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
		{
			base.GetDynamicDescriptors(out attributes, out actions);
		}

		/// <inheritdoc />
		public override object GetAttributeValue(Core.Element element, string name)
		{
			if (element.Role == Role.ListItem)
			{
				switch (name)
				{
					case "text":
						// Text is converted with ToString, so a non-string value such as a number
						// comes back as its text, and null stays null.
						return QtFlavor.StringOrNull(parent.GetWidgetItemProp<object>("#itemtext", 0, index, 0));
					case "accessibletext":
						return parent.GetWidgetItemProp<object>("#itemacctext", 0, index, 0);
					case "accessibledescription":
						return parent.GetWidgetItemProp<object>("#itemaccdesc", 0, index, 0);
					case "editabletext":
						return parent.GetWidgetItemProp<object>("#itemedittext", 0, index, 0);
					case "tooltip":
						return parent.GetWidgetItemProp<object>("#itemtooltip", 0, index, 0);
					case "statustip":
						return parent.GetWidgetItemProp<object>("#itemstatustip", 0, index, 0);
					case "textcolor":
						return parent.GetWidgetItemProp<object>("#itemtextcolor", 0, index, 0);
					case "backcolor":
						return parent.GetWidgetItemProp<object>("#itembackcolor", 0, index, 0);
					case "userdata":
						return parent.GetWidgetItemProp<object>("#itemuserdata", 0, index, 0);
					case "selected":
						return parent.GetWidgetItemProp<bool>("#itemsel", 0, index, 0);
					case "checked":
						// Checked = 2, PartiallyChecked = 1, UncheckedItem = 0
						return parent.GetWidgetItemProp<int>("#itemchecked", 0, index, 0) == 2;
					case "index":
						return index;
				}
			}
			// Other names, and any name when the role is not ListItem, read as null.
			return null;
		}

		/// <inheritdoc />
		public override object InvokeAction(Core.Element element, string name, object[] args)
		{
			if (element.Role == Role.ListItem)
			{
				if (name == "select")
				{
					// Selection is requested by reading a pseudo-property whose result is ignored.
					parent.GetWidgetItemProp<bool>("#itemselect#", 0, index, 0);
					return null;
				}
			}
            // Every other action, and select on an element whose role is not ListItem, throws.
            throw new NotSupportedException("The operation is not supported.");
		}

		/// <inheritdoc />
		public override void SetAttributeValue(Core.Element element, string name, object value)
		{
            throw new NotSupportedException("The operation is not supported.");
		}

		/// <inheritdoc />
		public override bool EnsureVisible()
		{
			// Returns whatever the view reports for this pseudo-property read.
			return parent.GetWidgetItemProp<bool>("#itemensurevisible#", 0, index, 0);
		}
		
		/// <inheritdoc />
		public override void Focus()
		{
		}

		/// <inheritdoc />
		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			// No child lineage is produced; the refine mode is SearchHierarchy, whereas the
			// graphics item returns None.
			refineMode = FindRefineMode.SearchHierarchy;
			return null;
		}

		/// <inheritdoc />
		protected override object[] GetRuntimeTokenValues()
		{
			// The token combines the view's element id with the row index, so the same row of the
			// same view yields equal token values.
			return new object[] { "qtlistitem", parent.ElemId, index };
		}
	}
}
