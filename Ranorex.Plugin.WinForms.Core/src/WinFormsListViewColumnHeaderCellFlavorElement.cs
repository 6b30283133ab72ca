/*
 * Represents a ListView column's header cell as an element with the Cell role that reports
 * isheader true and rowindex -1. Geometry and visibility come from a Win32 list view cell helper
 * created with the header flag, row -1 and the column index. Attribute values go through the
 * owning list view's proxy. Text is read by the member path "Columns[n].Text", and the image by
 * the special value "image" addressed with IndexStore(-1, Index). Like the column element, it has
 * no children and no focus, and it rejects writes and actions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Ranorex.Core;
using Ranorex.Plugin.WinForms.Core;
using static Ranorex.Plugin.WinFormsCoreUtil;

namespace Ranorex.Plugin
{
    public class WinFormsListViewColumnHeaderCellFlavorElement : FlavorElement
    {
        /// <summary>
        /// Created once in the constructor; ElementRectangle, IsClientRectangle, Visible and
        /// EnsureVisible read from it.
        /// </summary>
        private readonly Win32ListViewCellElement win32Cell;

        public WinFormsListViewColumnHeaderCellFlavorElement(WinFormsCoreFlavorElement listView, int index)
            : this(listView, index, WinFormsCoreFlavor.FlavorName)
        {

        }

        public WinFormsListViewColumnHeaderCellFlavorElement(WinFormsCoreFlavorElement listView, int index, string flavorName)
            : base(flavorName)
        {
            ListView = listView;
            Index = index;
            TechnologyLimitation limitation;
            // Header flag true with row -1 addresses the header cell of column index rather than a
            // body cell.
            this.win32Cell = new Win32ListViewCellElement(listView.Handle, true, -1, index, out limitation);
        }

        public WinFormsCoreFlavorElement ListView { get; }

        public int Index { get; }

        public override Rectangle ElementRectangle
        {
            get { return win32Cell.ElementRectangle; }
        }

        public override bool IsClientRectangle
        {
            get { return win32Cell.IsClientRectangle; }
        }

        public override bool Enabled
        {
            get { return ListView.Enabled; }
        }

        public override bool HasFocus
        {
            get { return false; }
        }

        public override bool Valid
        {
            // Same rule as the column element: valid only while Index is below the current column
            // count.
            get { return Index < ListView.GetListViewColumnsCount(); }
        }

        public override bool Visible
        {
            get { return win32Cell.Visible; }
        }

        public override bool EnsureVisible()
        {
            return win32Cell.EnsureVisible();
        }

        public override void Focus() { }

        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.None;
            return new LinkedList<FlavorElement>();
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            role = Role.Cell;
            capabilities = new string[0];
            preferredCap = null;
        }

        public override object GetAttributeValue(Element element, string name)
        {
            switch (name)
            {
                case "text":
                    var r1 = ListView.Proxy.GetValue(ListView.Handle, System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.IgnoreCase, $"Columns[{Index}].Text");
                    // A canceled or faulted task yields false, an error result is handed to Check,
                    // and a value present in Ok is converted by AsType; otherwise null.
                    if (r1.IsCanceled || r1.IsFaulted) { return false; }
                    if (r1.Result.IsErr) { r1.Result.Err.Value.Check(); }
                    if (r1.Result.Ok.HasValue) { return r1.Result.Ok.Value.AsType(); }
                    return null;
                case "image":
                    // The special value "image" is addressed at row -1 and this column through
                    // ToIndexStore.
                    var r2 = ListView.Proxy.GetSpecialValue(ListView.Handle, "image", WinFormsArgumentInfo.Empty, ToIndexStore());
                    if (r2.IsCanceled || r2.IsFaulted) { return false; }
                    if (r2.Result.IsErr) { r2.Result.Err.Value.Check(); }
                    if (r2.Result.Ok.HasValue) { return r2.Result.Ok.Value.AsType(); }
                    // With no value in Ok, control leaves the switch and reaches the final return
                    // null.
                    break;
                case "columnindex":
                    // Display position of the column; a header at Index 0 that has been dragged to
                    // second place returns 1.
                    return ListView.GetColumnDisplayIndex(Index);
                case "rowindex":
                    // Fixed values mark this cell as a header: rowindex -1 here and isheader true
                    // below, while body cells return their item index and false.
                    return -1;
                case "isheader":
                    return true;
            }

            return null;
        }

        public override void SetAttributeValue(Element element, string name, object value)
        {
            throw new NotSupportedException("The operation is not supported.");
        }

        public override object InvokeAction(Element element, string name, object[] args)
        {
            throw new NotSupportedException("The operation is not supported.");
        }

        protected override object[] GetRuntimeTokenValues()
        {
            // List view tokens plus Index and the "ListViewColumnHeaderCell" marker, so the header
            // differs from its column, which uses the same index.
            var values = ListView.GetRuntimeTokenValuesInternal();
            Array.Resize(ref values, values.Length + 2);
            values[values.Length - 2] = Index;
            values[values.Length - 1] = "ListViewColumnHeaderCell";
            return values;
        }

        /// <summary>
        /// Row -1 and the column index, matching the row value passed to the Win32 cell helper.
        /// </summary>
        private IndexStore ToIndexStore()
        {
            return new IndexStore(-1, Index);
        }
    }
}
