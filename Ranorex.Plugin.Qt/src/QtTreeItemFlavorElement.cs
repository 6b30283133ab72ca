using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Implementation of a flavor element for a treeview(s). 
	/// </summary>
	public class QtTreeItemFlavorElement : FlavorElement
	{
		/// <summary>
		/// The possible kinds of a tree item.
		/// </summary>
		public enum TreeItemKind
		{
			/// <summary>
			/// The expand/collapse handle of the item.
			/// </summary>
			expand = 1,

			/// <summary>
			/// The item itself.
			/// </summary>
			item = 2
		}

		private readonly QtWidgetFlavorElement parent;
		private readonly int[] index;
		private readonly int colIndex;
		private readonly TreeItemKind kind;

		#region Constructor/Destructor
		/// <summary>
		/// Constructs a new tree view flavor instance. 
		/// </summary>
		internal QtTreeItemFlavorElement(QtWidgetFlavorElement treeView, int[] index, int colIndex, TreeItemKind kind)
			: base("qt")
		{
			this.parent = treeView;
			this.index = index;
			this.colIndex = colIndex;
			this.kind = kind;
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
					Rectangle res = Rectangle.Empty;

					if (kind == TreeItemKind.expand && colIndex == 0)
					{
						res = parent.GetWidgetTreeItemProp<Rectangle>("#treeitemindentrect", colIndex, index);
						Rectangle result = parent.ElementRectangle;
						res.Offset(result.Location);
					}
					else
					{
						//Compose it from the cell and indent rect
						Rectangle indentRect = parent.GetWidgetTreeItemProp<Rectangle>("#treeitemindentrect", colIndex, index);

						res = parent.GetWidgetTreeItemProp<Rectangle>("#treeitemrect", colIndex, index);

						if (colIndex == 0)
						{
							int top = res.X + indentRect.Width;
							int width = res.Width - indentRect.Width;
							res = new Rectangle(top, res.Y, width, res.Height);
						}

						Rectangle result = parent.ElementRectangle;
						res.Offset(result.Location);
					}

					return res;
				}
				catch(Exception)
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
					return true;
				}
				catch (Exception)
				{
					return true;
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
					if (!parent.Visible)
					{
						return false;
					}

					Rectangle rect = Rectangle.Empty;
					if (kind == TreeItemKind.expand && colIndex == 0)
					{
						rect = parent.GetWidgetTreeItemProp<Rectangle>("#treeitemindentrect", colIndex, index);
					}
					else
					{
						//Compose it from the cell and indent rect
						Rectangle indentRect = parent.GetWidgetTreeItemProp<Rectangle>("#treeitemindentrect", colIndex, index);

						rect = parent.GetWidgetTreeItemProp<Rectangle>("#treeitemrect", colIndex, index);

						if (colIndex == 0)
						{
							int top = rect.X + indentRect.Width;
							int width = rect.Width - indentRect.Width;
							rect = new Rectangle(top, rect.Y, width, rect.Height);
						}
					}

					if (rect.Size == Size.Empty)
					{
						return false;
					}

					Rectangle tableRect = parent.ElementRectangle;
					tableRect.Location = Point.Empty;
					tableRect.Intersect(rect);
					return !tableRect.IsEmpty;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		/// <summary>
		/// Specifies whether to perform a geometric search on all flavors
		/// in case of descendant search with multiple levels.
		/// </summary>
		public override bool ForceGeometricSearchAll
		{
			get
			{
				//Necessary in case the item is not yet created as child of a node
				//because a tree dom property was not called for that node.
				return true;
			}
		}

		/// <summary>
		/// Gets the parent widget of the tree view item.
		/// </summary>
		internal QtWidgetFlavorElement Container
		{
			get
			{
				return parent;
			}
		}

		/// <summary>
		/// Gets the tree path of the referenced cell.
		/// </summary>
		internal int[] TreePath
		{
			get
			{
				return index;
			}
		}

		/// <summary>
		/// Gets whether this is a cell or a treeitem.
		/// </summary>
		internal bool IsCell
		{
			get
			{
				return colIndex != 0;
			}
		}

		/// <summary>
		/// Gets the capabilities of the element.
		/// </summary>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = colIndex == 0 ? Role.TreeItem : Role.Cell;
			capabilities = new string[] { "qtitem" };
			preferredCap = null;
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
			if (element.Role == Role.TreeItem || element.Role == Role.Cell)
			{
				if (name == "text")
				{
					if (kind == TreeItemKind.expand && colIndex == 0)
					{
						return "Expand - " + QtFlavor.StringOrNull(parent.GetWidgetTreeItemProp<object>("#treeitemtext", colIndex, index));
					}
					else
					{
						return QtFlavor.StringOrNull(parent.GetWidgetTreeItemProp<object>("#treeitemtext", colIndex, index));
					}
				}

				if (name == "selected") return parent.GetWidgetTreeItemPropOrDefault<bool>("#treeitemsel", colIndex, index, false);
				if (name == "checked") return parent.GetWidgetTreeItemPropOrDefault<bool>("#treeitemchecked", colIndex, index, false);
				if (name == "expanded") return parent.GetWidgetTreeItemPropOrDefault<bool>("#treeitemexpanded", colIndex, index, false);
				if (name == "rowindex") return index[index.Length - 1];
				if (name == "columnindex") return colIndex;
				if (name == "isheader") return false;
				if (name == "accessibletext") return parent.GetWidgetTreeItemPropOrDefault<object>("#itemacctext", colIndex, index, null);
				if (name == "accessibledescription") return parent.GetWidgetTreeItemPropOrDefault<object>("#itemaccdesc", colIndex, index, null);
				if (name == "editabletext") return parent.GetWidgetTreeItemPropOrDefault<object>("#itemedittext", colIndex, index, null);
				if (name == "tooltip") return parent.GetWidgetTreeItemPropOrDefault<object>("#itemtooltip", colIndex, index, null);
				if (name == "statustip") return parent.GetWidgetTreeItemPropOrDefault<object>("#itemstatustip", colIndex, index, null);
				if (name == "textcolor") return parent.GetWidgetTreeItemPropOrDefault<object>("#itemtextcolor", colIndex, index, null);
				if (name == "backcolor") return parent.GetWidgetTreeItemPropOrDefault<object>("#itembackcolor", colIndex, index, null);
				if (name == "userdata") return parent.GetWidgetTreeItemPropOrDefault<object>("#itemuserdata", colIndex, index, null);
			}

			return null;
		}

		/// <summary>
		/// Performs an action on an element. 
		/// </summary>
		public override object InvokeAction(Element element, string name, object[] args)
		{
			if (element.Role == Role.TreeItem && name == "select")
			{
				parent.GetWidgetTreeItemProp<bool>("#treeitemselect#", colIndex, index);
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
			if (element.Role == Role.TreeItem && name == "expanded")
			{
				AssertArgumentType(typeof(bool), value);
				if ((bool)value)
				{
					parent.GetWidgetTreeItemProp<bool>("#treeitemexpand#", 0, index);
				}
				else
				{
					parent.GetWidgetTreeItemProp<bool>("#treeitemcollapse#", 0, index);
				}
			}
		}

		/// <summary>
		/// Ensures that the element to which this flavor element applies is visible. 
		/// </summary>
		/// <returns>true, if the scroll operation succeeded, false instead.</returns>
		public override bool EnsureVisible()
		{
			parent.GetWidgetTreeItemProp<bool>("#treeitemensurevisible#", colIndex, index);
			return true;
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
			int pathval = 3;

			for (int i = 0; i < index.Length; i++)
			{
				pathval = unchecked(pathval * 7829 + index[i] + 2239);
			}
			return new object[] { "qttreeitem", parent.ElemId, pathval, colIndex };
		}
	}
}
