/*
 * Represents the cells and columns of a Qt table view as elements that carry only the view and
 * their indices, and query the view's widget-item properties on every read. Cell queries pass (0,
 * row, column). Column queries for the item rectangle use row 0 of that column, while the column's
 * text, selection and visibility flags pass the index in the row slot with column 0. Rectangles
 * become screen coordinates by offsetting with the view's #rect location. Failures in geometry,
 * validity, enabled and visibility reads are caught and mapped to an empty rectangle or false.
 * Cells support reading many item attributes and a select action; columns are read-only.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using Ranorex.Core;
using _Role_ = Ranorex.Core.Role;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
    public class QtTableCellFlavorElement : FlavorElement
    {
        private readonly QtWidgetFlavorElement parent;
        private readonly int                   rowIndex;
        private readonly int                   colIndex;

        internal QtTableCellFlavorElement(QtWidgetFlavorElement tableView, int rowIndex, int colIndex) : base("qt")
        {
            this.parent = tableView;
            this.rowIndex = rowIndex;
            this.colIndex = colIndex;
        }

        // Returns the bounding rectangle of the item in screen coordinates.
        public override Rectangle ElementRectangle
        {
            get
            {
                Rectangle rect, viewportRect;
                try
                {
                    rect         = parent.GetWidgetItemProp<Rectangle>("#itemrect", 0, this.rowIndex, this.colIndex);    
                    viewportRect = parent.GetWidgetProp<Rectangle>("#rect");
                    // Example: item (20,40,100,22) in a view whose #rect is at (500,300) gives
                    // (520,340,100,22).
                    rect.Offset(viewportRect.Location);  
                    viewportRect = rect;
                }
                catch (Exception)
                {
                    viewportRect = Rectangle.Empty;
                }

                return viewportRect;
              }
        }


        // Indicates whether ElementRectangle is a client area (window relative) rectangle.
        public override bool IsClientRectangle => false;

        public override bool Enabled
        {
            get
            {
                try
                {
                      return parent.GetWidgetItemProp<bool>("#itemenabled", 0, this.rowIndex, this.colIndex);
                }
                catch (Exception)
                {
                    // Unlike tab items, a failed query reports the cell as disabled.
                    return false;
                }
            }
        }

        public override bool HasFocus => false; 
        public override bool Valid
        {
            get
            {
                try
                {
                    return this.parent.Valid;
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
                    // A cell is visible only when the view is visible, the item reports itself
                    // visible, and its rectangle lies wholly inside the view's area placed at the
                    // origin.
                    if(!this.parent.Visible || !this.parent.GetWidgetItemProp<bool>("#itemvisible", 0, this.rowIndex, this.colIndex))
                    {
                        return false;
                    }

                    Rectangle itemRect = parent.GetWidgetItemProp<Rectangle>("#itemrect", 0, this.rowIndex, this.colIndex);
                    Rectangle viewportRect = parent.GetWidgetProp<Rectangle>("#rect");
                    viewportRect.Location = Point.Empty;
                    // The intersection equals the item only on full containment. Example: a
                    // 300x200 view and item (250,40,100,22) intersect to (250,40,50,22), so a
                    // partly clipped cell reads as not visible.
                    viewportRect.Intersect(itemRect);

                    return viewportRect == itemRect;
                }
                catch (Exception)
                {
                    return false;
                }

            }
        }

        public override void GetElementCapabilities(Element parent, out _Role_ role, out string[] capabilities,
                                                    out string preferredCap)
        {
            role = _Role_.Cell;
            capabilities = new[] { "qtitem" };
            preferredCap = null;
            // A non-null #itemchecked marks the cell as checkable; that capability is listed
            // before qtitem.
            if (this.parent.GetWidgetItemProp<object>("#itemchecked", 0, this.rowIndex, this.colIndex) != null)
            {
                capabilities = new[] { "checkable", "qtitem" };
            }
        }

        public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes,
                                                   out IList<ActionDescriptor> actions)
        {
            base.GetDynamicDescriptors(out attributes, out actions);
        }

        public override object? GetAttributeValue(Element element, string name)
        {
            if (element.Role == _Role_.Cell)
            {
                if (name == "text")
                    return QtFlavor.StringOrNull(parent.GetWidgetItemProp<object>("#itemtext", 0, this.rowIndex, this.colIndex));

                if (name == "selected")
                    return parent.GetWidgetItemProp<bool>("#itemsel", 0, this.rowIndex, this.colIndex);
                
                if (name == "checked")
                    return parent.GetWidgetItemProp<int>("#itemchecked", 0, this.rowIndex, this.colIndex) == 2;
                
                if (name == "rowindex")
                    return this.rowIndex;

                if (name == "columnindex")
                    return this.colIndex;

                // A negative column index marks a header cell.
                if (name == "isheader")
                    return this.colIndex < 0;

                if (name == "accessibletext")
                    return parent.GetWidgetItemProp<object>("#itemacctext", 0, this.rowIndex, this.colIndex);

                if (name == "accessibledescription")
                    return parent.GetWidgetItemProp<object>("#itemaccdesc", 0, this.rowIndex, this.colIndex);

                if (name == "editabletext")
                    return parent.GetWidgetItemProp<object>("#itemedittext", 0, this.rowIndex, this.colIndex);

                if (name == "tooltip")
                    return parent.GetWidgetItemProp<object>("#itemtooltip", 0, this.rowIndex, this.colIndex);

                if (name == "statustip")
                    return parent.GetWidgetItemProp<object>("#itemstatustip", 0, this.rowIndex, this.colIndex);

                if (name == "textcolor")
                    return parent.GetWidgetItemProp<object>("#itemtextcolor", 0, this.rowIndex, this.colIndex);

                if (name == "backcolor")
                    return parent.GetWidgetItemProp<object>("#itembackcolor", 0, this.rowIndex, this.colIndex);
                
                if (name == "userdata")
                    return parent.GetWidgetItemProp<object>("#itemuserdata", 0, this.rowIndex, this.colIndex);
            }

            return null;
        }

        public override object? InvokeAction(Element element, string name, object[]? args)
        {
            if (element.Role == _Role_.Cell)
            {
                if (name == "select")
                {
                    // The select action consists only of this read of #itemselect#; its bool
                    // result is ignored and the action returns null.
                    parent.GetWidgetItemProp<bool>("#itemselect#", 0, this.rowIndex, this.colIndex);
                    return null;
                }
            }
            throw new NotSupportedException("The operation is not supported.");
        }

        public override void SetAttributeValue(Element element, string name, object? value)
        {
            throw new NotSupportedException("The operation is not supported.");
        }

        public override bool EnsureVisible()
        {
            // Returns whatever the view reports for #itemensurevisible# on this row and column.
            return parent.GetWidgetItemProp<bool>("#itemensurevisible#", 0, this.rowIndex, this.colIndex);
        }

        public override void Focus()
        {
        }

        public override LinkedList<FlavorElement>? GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            // Cells expose no children; null is returned, but with SearchHierarchy refinement
            // rather than the None used by tab items.
            refineMode = FindRefineMode.SearchHierarchy;
            return null;
        }

        protected override global::System.Object?[] GetRuntimeTokenValues()
        {
            // The token is the qtcell tag, the view's ElemId and both indices, so cells of one
            // view differ by row and column.
            return ["qtcell", this.parent.ElemId, this.rowIndex, this.colIndex];
        }
    }


    /// <summary>
    /// A table column addressed only by index on its view; it reports the Column role and has no
    /// row of its own.
    /// </summary>
    public class QtTableColumnFlavorElement : FlavorElement
    {
        private readonly QtWidgetFlavorElement parent;
        private readonly int                   index;

        internal QtTableColumnFlavorElement(QtWidgetFlavorElement tableView, int index) : base("qt")
        {
            this.parent = tableView;
            this.index = index;
        }

        /// Rectangle in screen coordinates.
        public override Rectangle ElementRectangle
        {
            get
            {
                try
                {
                    // The horizontal span comes from row 0's item in this column and the vertical
                    // span from the whole view. Example: row-0 item (120,0,80,22) and #rect
                    // (500,300,400,250) give (620,300,80,250).
                    Rectangle rect = parent.GetWidgetItemProp<Rectangle>("#itemrect", 0, 0, this.index);
                    Rectangle element = parent.GetWidgetProp<Rectangle>("#rect");
                    rect.Y = element.Y; 
                    rect.Height = element.Height;
                    rect.X+=element.X;
                    return rect;
                }
                catch (Exception)
                {
                    return Rectangle.Empty;
                }
            }
        }

        public override bool IsClientRectangle => false;
        public override bool Enabled => true;
        public override bool HasFocus => false;

        public override bool Valid
        {
            get
            {
                try
                {
                    return this.parent.Valid;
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
                    // #colvisible takes the column index in the row slot, unlike #itemrect, which
                    // takes it in the column slot.
                    if(!parent.Visible || !parent.GetWidgetItemProp<bool>("#colvisible", 0, this.index, 0))
                    {
                        return false;
                    }
                    Rectangle itemRect = parent.GetWidgetItemProp<Rectangle>("#itemrect", 0, 0, this.index);
                    Rectangle columnRect = parent.GetWidgetProp<Rectangle>("#rect");
                    columnRect.Location = Point.Empty;
                    // Only horizontal containment matters: the item is stretched to the full view
                    // height at Y 0, so a column partly scrolled out sideways reads as not
                    // visible.
                    itemRect.Height = columnRect.Height;
                    itemRect.Y = 0;
                    columnRect.Intersect(itemRect);

                    return columnRect == itemRect;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Exposes the view and the column index to other code in the same assembly.
        /// </summary>
        internal QtWidgetFlavorElement Container => this.parent;
        internal int                   ColIndex  => this.index;
        public override void GetElementCapabilities(Element parent, out _Role_ role, out string[] capabilities,
                                                    out string preferredCap)
        {
            role = _Role_.Column;
            capabilities = new string[0];
            preferredCap = null;
        }

        public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes,
                                                   out IList<ActionDescriptor> actions)
        {
            base.GetDynamicDescriptors(out attributes, out actions);
        }

        public override object? GetAttributeValue(Element element, string name)
        {
            if (element.Role == _Role_.Column)
            {
                if (name == "text")
                    return parent.GetWidgetItemProp<string>("#coltext", 0, this.index, 0);
                
                if (name == "selected")
                    return parent.GetWidgetItemProp<bool>("#colsel", 0, this.index, 0);
                
                if (name == "index")
                    return this.index;
            }

            return null;
        }

        public override object? InvokeAction(Element element, string name, object[]? args)
        {
            // No column action is handled, so every call ends in NotSupportedException.
            if (element.Role == _Role_.Column)
            {
            }

            throw new NotSupportedException("The operation is not supported.");
        }

        public override void SetAttributeValue(Element element, string name, object? value)
        {
            throw new NotSupportedException("The operation is not supported.");
        }
        
        public override bool EnsureVisible()
        {
            // Passes the column index in the row slot and int.MaxValue in the column slot, unlike
            // cells, which pass their own row and column.
            return parent.GetWidgetItemProp<bool>("#itemensurevisible#", 0, this.index, int.MaxValue);
        }

        public override void Focus()
        {
        }

        public override LinkedList<FlavorElement>? GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.SearchHierarchy;
            return null;
        }

        protected override global::System.Object?[] GetRuntimeTokenValues()
        {
            // The token is the qtcol tag, the view's ElemId and the column index.
            return [
                       "qtcol",
                       this.parent.ElemId,
                       this.index
                   ];
        }
    }
}
