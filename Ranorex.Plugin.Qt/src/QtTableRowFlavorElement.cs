using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Implementation of a flavor element for a table view row. 
	/// </summary>
	public class QtTableRowFlavorElement : FlavorElement
	{
		private readonly QtWidgetFlavorElement parent;
		private readonly int index;

		#region Constructor/Destructor
		/// <summary>
		/// Constructs a new table view row flavor instance. 
		/// </summary>
		internal QtTableRowFlavorElement(QtWidgetFlavorElement tableView, int index)
			: base("qt")
		{
			this.parent = tableView;
			this.index = index;
		}

		#endregion Constructor/Destructor

		/// <summary>
		/// The location and bounds of the element.
		/// </summary>
		public override Rectangle ElementRectangle
		{
			get
			{
				try
				{
					Rectangle rowinfo = parent.GetWidgetItemProp<Rectangle>("#itemrect", 0, index);
					Rectangle res = parent.GetWidgetProp<Rectangle>("#rect");
					rowinfo.X = res.X;
					rowinfo.Width = res.Width;
					rowinfo.Y += res.Y;
					return rowinfo;
				}
				catch (Exception)
				{
					return Rectangle.Empty;
				}
			}
		}

		public override bool IsClientRectangle
		{
			get
			{
				//The bounding rects are returned in screen coordinates
				return false;
			}
		}

		/// <summary>
		/// Enabled property
		/// </summary>
		public override bool Enabled
		{
			get
			{
				try
				{
					return parent.GetWidgetItemProp<bool>("#itemenabled", 0, index);
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		/// <summary>
		/// True, if the element has input focus.
		/// </summary>
		public override bool HasFocus
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// Gets the validity of this element.
		/// </summary>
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

		/// <summary>
		/// Visible property.
		/// </summary>
		public override bool Visible
		{
			get
			{
				try
				{
					if (!parent.Visible || !parent.GetWidgetItemProp<bool>("#itemvisible", 0, index))
					{
						return false;
					}

					Rectangle rowinfo = parent.GetWidgetItemProp<Rectangle>("#itemrect", 0, index);
					Rectangle res = parent.GetWidgetProp<Rectangle>("#rect");
					res.Location = Point.Empty;
					rowinfo.Width = res.Width;
					rowinfo.X = 0;
					res.Intersect(rowinfo);

					//In case the item is visible only in a cell, we want to highlight that cell instead of
					//the full row
					return res == rowinfo;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Gets the parent widget of the table view row.
		/// </summary>
		internal QtWidgetFlavorElement Container
		{
			get
			{
				return parent;
			}
		}

		/// <summary>
		/// Gets the index of the referenced row.
		/// </summary>
		internal int RowIndex
		{
			get
			{
				return index;
			}
		}

		/// <summary>
		/// Gets the capabilities of the element.
		/// </summary>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = Role.Row;
			capabilities = new string[] { "qtitem" };
			preferredCap = null;

			//Tristate checkbox?
			if(this.parent.GetWidgetItemProp<object>("#itemchecked", 0, index) != null)
			{
				capabilities = new string[] { "checkable", "qtitem" };
			}

		}

		/// <summary>
		/// Gets the dynamic properties of the element. 
		/// </summary>
		public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
		{
			base.GetDynamicDescriptors(out attributes, out actions);
		}

		/// <summary>
		/// Gets the value of an element parameter.
		/// </summary>
		public override object GetAttributeValue(Element element, string name)
		{
			if (element.Role == Role.Row)
			{
				if (name == "text") return QtFlavor.StringOrNull(parent.GetWidgetItemProp<object>("#itemtext", 0, index));
				if (name == "selected") return parent.GetWidgetItemProp<bool>("#itemsel", 0, index);
				if (name == "checked") return parent.GetWidgetItemProp<int>("#itemchecked", 0, index) == 2;
				if (name == "index") return index;
				if (name == "accessibletext") return parent.GetWidgetItemProp<object>("#itemacctext", 0, index);
				if (name == "accessibledescription") return parent.GetWidgetItemProp<object>("#itemaccdesc", 0, index);
				if (name == "editabletext") return parent.GetWidgetItemProp<object>("#itemedittext", 0, index);
				if (name == "tooltip") return parent.GetWidgetItemProp<object>("#itemtooltip", 0, index);
				if (name == "statustip") return parent.GetWidgetItemProp<object>("#itemstatustip", 0, index);
				if (name == "textcolor") return parent.GetWidgetItemProp<object>("#itemtextcolor", 0, index);
				if (name == "backcolor") return parent.GetWidgetItemProp<object>("#itembackcolor", 0, index);
				if (name == "userdata") return parent.GetWidgetItemProp<object>("#itemuserdata", 0, index);
			}

			return null;
		}

		/// <summary>
		/// Performs an action on an element. 
		/// </summary>
		public override object InvokeAction(Element element, string name, object[] args)
		{
			if (element.Role == Role.Row && name == "select")
			{
				parent.GetWidgetItemProp<bool>("#itemselect#", 0, index);
			}
			else
			{
				throw new NotSupportedException("The operation is not supported.");
			}

			return null;
		}

		/// <summary>
		/// Sets a dynamic property.
		/// </summary>
		public override void SetAttributeValue(Element element, string name, object value)
		{
			throw new NotSupportedException("The operation is not supported.");
		}

		/// <summary>
		/// Ensures that the element to which this flavor element applies is visible. 
		/// </summary>
		/// <returns>true, if the scroll operation succeeded, false instead.</returns>
		public override bool EnsureVisible()
		{
			return parent.GetWidgetItemProp<bool>("#itemensurevisible#", 0, index);
		}

		/// <summary>
		/// Focuses this element. 
		/// </summary>
		public override void Focus()
		{
			//This is already a 'no-keyboard' trick. There is not really any
			//recommendable focusing method. Sending keystrokes is not recommended.
		}

		/// <summary>
		/// Gets the child lineage on a specific point.
		/// </summary>
		/// <param name="screenLocation">Absolute screen location for which to retrieve the lineage.</param>
		/// <param name="refineMode">Mode of the current search.</param>
		/// <returns>Lineage of the child at the screen location.</returns>
		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.SearchAll;
			return null;
		}

		/// <summary>
		/// Provides values for this FlavorElement to identify itself.
		/// </summary>
		protected override object[] GetRuntimeTokenValues()
		{
			return new object[] { "qtrow", parent.ElemId, index };
		}
	}
}
