/*
 * Represents one column of a WinForms ListView as an element with the Column role. Geometry,
 * visibility and scrolling into view go to a Win32 column helper built from the list view's window
 * handle and the column index. Enabled state, validity and attribute values come from the owning
 * list view element. Column text is read through the list view's proxy by a member path such as
 * "Columns[2].Text". The element has no children, never has focus, and rejects attribute writes
 * and actions.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using Ranorex.Core;
using Ranorex.Plugin.WinForms.Core;

namespace Ranorex.Plugin
{
    public class WinFormsListViewColumnFlavorElement : FlavorElement
    {
        /// <summary>
        /// Created once in the constructor for the list view handle and this column's index;
        /// ElementRectangle, IsClientRectangle, Visible and EnsureVisible all read from it.
        /// </summary>
        private readonly Win32ListViewColumnFlavorElement win32Column;

        public WinFormsListViewColumnFlavorElement(WinFormsCoreFlavorElement listView, int index, string flavorName)
            : base(flavorName)
        {
            TechnologyLimitation limitation;
            win32Column = new Win32ListViewColumnFlavorElement(listView.Handle, index, out limitation);
            ListView = listView;
            Index = index;
        }

        public WinFormsListViewColumnFlavorElement(WinFormsCoreFlavorElement listView, int index)
            : this(listView, index, WinFormsCoreFlavor.FlavorName)
        {

        }

        public WinFormsCoreFlavorElement ListView { get; }

        /// <summary>
        /// Position in the Columns collection, not the on-screen order; the "index" attribute
        /// converts it to display position.
        /// </summary>
        public int Index { get; }

        public override Rectangle ElementRectangle
        {
            get
            {
                return win32Column.ElementRectangle;
            }
        }

        public override bool IsClientRectangle
        {
            get
            {
                return win32Column.IsClientRectangle;
            }
        }

        public override bool Enabled
        {
            get { return ListView.Enabled; }
        }

        public override bool HasFocus
        {
            // Columns never report focus, and Focus below does nothing.
            get { return false; }
        }

        public override bool Valid
        {
            // Valid only while Index is below the list view's current column count; with 3
            // columns, indices 0 to 2 are valid and 3 is not.
            get { return Index < ListView.GetListViewColumnsCount(); }
        }

        public override bool Visible
        {
            get { return win32Column.Visible; }
        }

        public override bool EnsureVisible()
        {
            return win32Column.EnsureVisible();
        }

        public override void Focus() { }

        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.None;
            // An empty lineage with no refinement, so a search from a screen point stops at the
            // column.
            return new LinkedList<FlavorElement>();
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            role = Role.Column;
            capabilities = new string[0];
            preferredCap = null;
        }

        public override object GetAttributeValue(Element element, string name)
        {
            switch (name)
            {
                case "index":
                    // Returns the display position rather than Index; a column at Index 0 that has
                    // been dragged to third place returns 2.
                    return ListView.GetColumnDisplayIndex(Index);
                case "text":
                    // Public, instance, case-insensitive binding on a path built from Index, so
                    // column 1 reads "Columns[1].Text".
                    var r1 = ListView.Proxy.GetValue(ListView.Handle, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase, $"Columns[{Index}].Text");
                    // A canceled or faulted task yields false; an error result is handed to Check;
                    // an empty Ok yields null; otherwise the value is converted by AsType.
                    if (r1.IsCanceled || r1.IsFaulted) { return false; }
                    if (r1.Result.IsErr) { r1.Result.Err.Value.Check(); }
                    if (!r1.Result.Ok.HasValue) { return null; }
                    return r1.Result.Ok.Value.AsType();
                default:
                    return null;
            }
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
            // Appends the column index and the "ListViewColumn" marker to the list view's own
            // tokens; list view tokens [a, b] become [a, b, 2, "ListViewColumn"] for column 2.
            var values = ListView.GetRuntimeTokenValuesInternal();
            Array.Resize(ref values, values.Length + 2);
            values[values.Length - 2] = Index;
            values[values.Length - 1] = "ListViewColumn";
            return values;
        }
    }
}
