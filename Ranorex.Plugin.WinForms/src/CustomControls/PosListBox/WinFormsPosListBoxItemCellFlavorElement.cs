/*
 * Models one cell of a POS ListBox item, identified by the parent item's row index and its own
 * column index. Most of its work is done by running delegates remotely through the list element.
 * Geometry is computed rather than queried: each cell's width is a percentage of the client width
 * minus the scroll buttons, and its position is the sum of the widths of earlier cells and the
 * heights of earlier rows. Attribute reads and writes map lower-case names to remote field getters
 * and setters, while a few names are answered locally. The cell never reports focus and relays
 * only the select action to its item.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;
using static Ranorex.Plugin.WinForms.RemotelyInvokedMethods.PosListBox;

namespace Ranorex.Plugin.CustomControls.PosListBox
{
    /// <summary>
    /// FlavorElement representing a cell in a POS (ListBox) ListBox control's item.
    /// </summary>
    public sealed class WinFormsPosListBoxItemCellFlavorElement : FlavorElement
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public WinFormsPosListBoxItemCellFlavorElement(WinFormsPosListBoxItemFlavorElement posListBoxItem, int index)
            : base(WinFormsFlavor.Instance.Name)
        {
            // The list element is taken from the item, so every remote call for this cell runs
            // against the same control as its row.
            wfe = posListBoxItem.Wfe;
            this.posListBoxItem = posListBoxItem;
            this.index = index;
        }

        /// <inheritdoc />
        public override bool Valid => wfe.Valid;

        /// <inheritdoc />
        public override Rectangle ElementRectangle
        {
            get
            {
                // Any failure while computing the geometry, including a failing remote call or a
                // bad cast of its reply, yields an empty rectangle, which also makes Visible
                // report false.
                try
                {
                    return CalcItemRect();
                }
                catch (Exception)
                {
                    // fallback solution - wfe.ElementRectangle will take a long time in many cases, so we catch
                    // and return an empty rectangle
                    return Rectangle.Empty;
                }
            }
        }

        /// <inheritdoc />
        public override bool IsClientRectangle => false;

        /// <inheritdoc/>
        public override bool Visible => !ElementRectangle.IsEmpty;

        /// <inheritdoc />
        public override bool HasFocus => false;

        /// <inheritdoc/>
        public override bool Enabled => true;

        /// <inheritdoc/>
        public override bool EnsureVisible()
        {
            return wfe.EnsureVisible();
        }

        /// <inheritdoc/>
        public override void Focus()
        {
            wfe.Focus();
        }

        /// <inheritdoc/>
        public override object GetAttributeValue(Element element, string name)
        {
            // Fixed names are checked first. The column and row come from the indices, the
            // selection state comes from the item, and a cell is never a header.
            if (name == "columnindex")
            {
                return index;
            }

            if (name == "rowindex")
            {
                return posListBoxItem.Index;
            }

            if (name == "selected")
            {
                // This is delegated to the parent item, so a cell reports the selection state of
                // its whole row.
                return posListBoxItem.GetAttributeValue(element, name);
            }

            if (name == "isheader")
            {
                return false;
            }

            string internalName;
            // Any other name must be a key in the mapping table, matched exactly and
            // case-sensitively. For example, "text" reads the remote field Text, while "Text"
            // falls through to null.
            if (DynamicAttributesNameMapping.TryGetValue(name, out internalName))
            {
                return GetAttributeValueInternal(internalName);
            }

            return null;
        }

        /// <inheritdoc/>
        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation,
            out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.None;
            return null;
        }

        /// <inheritdoc/>
        public override void GetDynamicDescriptors(out System.Collections.Generic.IList<AttributeDescriptor> attributes,
            out System.Collections.Generic.IList<ActionDescriptor> actions)
        {
            // The remote delegate receives the row and column indices and returns a list of
            // arrays. Slots 0 to 4 of each array are cast, in order, to the string, string, Type,
            // int and bool arguments of AttributeDescriptor.
            attributes = new List<AttributeDescriptor>();

            // remote invokation because it is easier to access internal data
            var result = (List<object[]>) wfe.InvokeRemotely(PosListBoxItemCellGetDynamicAttributes,
                new[] { posListBoxItem.Index, index });
            foreach (var attribute in result)
            {
                var attrDesc = new AttributeDescriptor((string) attribute[0], (string) attribute[1],
                    (Type) attribute[2],
                    (int) attribute[3], (bool) attribute[4]);
                attributes.Add(attrDesc);
            }

            actions = new List<ActionDescriptor>();
        }

        /// <inheritdoc/>
        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities,
            out string preferredCap)
        {
            // A cell advertises no capabilities and no preferred capability; only the Cell role is
            // set.
            capabilities = new string[0];
            preferredCap = null;
            role = Role.Cell;
        }

        /// <inheritdoc/>
        public override object InvokeAction(Element element, string name, object[] args)
        {
            // just relay the "select" action to the callee, just a convenience for testers if they accidentially use
            // the select action at the wrong level of the item or at the cell level.
            if (name == "select")
            {
                posListBoxItem.InvokeAction(element, name, args);
            }

            // The item's return value is dropped. This method therefore returns null for every
            // action name, and names other than select do nothing.
            return null;
        }


        /// <inheritdoc/>
        public override void SetAttributeValue(Element element, string name, object value)
        {
            string internalName;
            if (DynamicAttributesNameMapping.TryGetValue(name, out internalName))
            {
                SetAttributeValueInternal(internalName, value);
            }
        }

        #region protected members

        /// <inheritdoc/>
        protected override object[] GetRuntimeTokenValues()
        {
            // The handle, together with the row and column index tokens, tells cells apart: two
            // cells of the same control differ only in these indices.
            return new object[]
            {wfe.Handle, "PosListBoxItem", posListBoxItem.Index, "PosListBoxItemCell", index};
        }

        #endregion

        #region private helper methods

        /// <summary>
        /// The remote field read addresses the cell by row index, column index and the internal
        /// field name taken from the mapping table.
        /// </summary>
        private object GetAttributeValueInternal(string name)
        {
            return wfe.InvokeRemotely(PosListBoxItemCellGetField,
                new object[] { posListBoxItem.Index, index, name });
        }

        /// <summary>
        /// The remote field write uses the same addressing as the read, followed by the value to
        /// store.
        /// </summary>
        private void SetAttributeValueInternal(string name, object value)
        {
            wfe.InvokeRemotely(PosListBoxItemCellSetField,
                new object[] { posListBoxItem.Index, index, name, value });
        }

        /// <summary>
        /// Calculates the client rectangle for the cell.
        /// </summary>
        private Rectangle CalcItemRect()
        {
            // Worked example: the client rectangle is at (10, 20), the two cells to the left are
            // 120 and 96 wide, and the two rows above are each 30 high. The X offset is then 216
            // and the Y offset 60, so the cell lands at (226, 81). The extra 1 is added only to Y.
            Rectangle controlRect = wfe.ElementClientRectangle;
            int itemWidth = GetWidth(index);
            int itemHeight = posListBoxItem.GetHeight(posListBoxItem.Index);

            Rectangle itemRect = new Rectangle(0, 0, itemWidth, itemHeight);

            int hscrolledOffset = GetItemScrolledYOffset();
            int vScrolledOffset = GetItemScrolledXOffset();

            // return empty rectangle if current item is not in client area.
            if (hscrolledOffset > controlRect.Height || hscrolledOffset < 0)
            {
                return Rectangle.Empty;
            }

            // The horizontal offset gets the same check as the vertical one: the accepted range is
            // 0 up to and including the client width.
            if (vScrolledOffset > controlRect.Width || vScrolledOffset < 0)
            {
                return Rectangle.Empty;
            }

            itemRect.Offset(vScrolledOffset, hscrolledOffset + 1);

            itemRect.Height = itemHeight;

            // The rectangle is built relative to (0, 0) and is only moved to the client
            // rectangle's origin here, at the end.
            itemRect.Offset(controlRect.X, controlRect.Y);
            return itemRect;
        }

        private int GetItemScrolledYOffset()
        {
            int offset = 0;
            // Each earlier row costs one height query, so the work grows with the row index.
            for (int i = 0; i < posListBoxItem.Index; i++)
            {
                offset += posListBoxItem.GetHeight(i);
            }

            return offset;
        }

        private int GetItemScrolledXOffset()
        {
            int offset = 0;
            for (int i = 0; i < index; i++)
            {
                offset += GetWidth(i);
            }

            return offset;
        }

        private int GetWidth(int index)
        {
            // Each width costs two remote calls, and GetItemScrolledXOffset calls this method once
            // for every earlier cell. Example: a client width of 500, buttons 20 wide and a 25
            // percent cell give (500 - 20) * 25 / 100 = 120, with any fraction dropped by integer
            // division.
            int buttonsWidth = (int) wfe.InvokeRemotely(PosListBoxGetScrollButtonsWidth, null);

            int widthPercentage = (int) wfe.InvokeRemotely(PosListBoxItemCellGetWidthPercentage,
                new[] { posListBoxItem.Index, index });

            return (wfe.ElementClientRectangle.Width - buttonsWidth) * widthPercentage / 100;
        }

        #endregion

        #region private members

        private readonly WinFormsPosListBoxItemFlavorElement posListBoxItem;
        /// <summary>
        /// This field is named wfe like the one in the list element, but it holds the list element
        /// itself, not the WinForms element that the list element wraps.
        /// </summary>
        private readonly WinFormsPosListBoxFlavorElement wfe;
        private readonly int index;

        /// <summary>
        /// Maps the lower-case public attribute names to the internal field names passed to the
        /// remote getter and setter. Names not listed here can be read only if GetAttributeValue
        /// answers them as fixed names, and cannot be written.
        /// </summary>
        private static readonly Dictionary<string, string> DynamicAttributesNameMapping =
            new Dictionary<string, string>
            {
                {"alignment", "Alignment"},
                {"backcolor", "BackColor"},
                {"forecolor", "ForeColor"},
                {"sortableheader", "SortableHeader"},
                {"text", "Text"},
                {"value", "Value"},
                {"widthpercent", "WidthPercent"}
            };

        #endregion
    }
}
