/*
 * Represents one ListView item and is the base for sub-item cells. Under a Table parent it has the
 * Row role, and otherwise the ListItem role. Most queries and changes go through the owning list
 * view's proxy with the list view handle and an IndexStore of item index and sub-item index, which
 * is -1 for the item itself, so a subclass reuses the same calls addressed at a cell. Task results
 * are either unwrapped by the GetTaskResultOrThrow and ThrowIfBadTaskResult helpers or checked
 * inline, where a canceled or faulted task gives false, an error goes to Check, and an empty
 * result gives a default. Selected, checked and text can be written, and select is the only
 * action.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using Ranorex.Core;
using Ranorex.Plugin.WinForms.Core;
using static Ranorex.Plugin.WinFormsCoreUtil;

namespace Ranorex.Plugin
{
    public class WinFormsListViewItemFlavorElement : FlavorElement
    {
        public WinFormsListViewItemFlavorElement(WinFormsCoreFlavorElement listView, int itemIndex) :
            this(listView, itemIndex, WinFormsCoreFlavor.FlavorName)
        {

        }

        public WinFormsListViewItemFlavorElement(WinFormsCoreFlavorElement listView, int itemIndex, string flavorName) :
            base(flavorName)
        {
            ListView = listView;
            ItemIndex = itemIndex;
        }

        public WinFormsCoreFlavorElement ListView { get; }

        public int ItemIndex { get; }

        public override Rectangle ElementRectangle
        {
            // The proxy computes the rectangle for the IndexStore, so a sub-item gets its cell's
            // bounds; IsClientRectangle below is false.
            get { return GetTaskResultOrThrow(ListView.Proxy.GetElementRectangle(ListView.Handle, ToIndexStore())); }
        }

        public override bool Enabled
        {
            get { return ListView.Enabled; }
        }

        public override bool HasFocus
        {
            get { return GetTaskResultOrThrow((ListView.Proxy.HasFocus(ListView.Handle, ToIndexStore()))); }
        }

        public override bool IsClientRectangle
        {
            get { return false; }
        }

        public override bool Valid
        {
            // Valid only while ItemIndex is below the current item count; with 5 items, indices 0
            // to 4 are valid.
            get { return ItemIndex < ListView.GetListViewItemsCount(); }
        }

        public override bool Visible
        {
            get { return GetTaskResultOrThrow(ListView.Proxy.IsVisible(ListView.Handle, ToIndexStore())); }
        }

        public override void Focus()
        {
            ThrowIfBadTaskResult(ListView.Proxy.SetFocus(ListView.Handle, ToIndexStore()));
        }

        public override bool EnsureVisible()
        {
            // After the helper has checked the task, this returns true only if the result carries
            // an Ok value.
            return ThrowIfBadTaskResult(ListView.Proxy.EnsureVisible(ListView.Handle, ToIndexStore())).Result.Ok.HasValue;
        }

        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            // The role depends on the parent: Row in a table, ListItem otherwise. The checkable
            // capability is always declared, and reading "checked" below requires it.
            role = (parent.Role == Role.Table ? Role.Row : Role.ListItem);
            capabilities = new[] { "checkable" };
            preferredCap = null;
        }

        public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
        {
            // Starts from the base descriptors and adds two string attributes for group name and
            // group header.
            base.GetDynamicDescriptors(out attributes, out actions);

            attributes.Add(new AttributeDescriptor("GroupName", 
                "The name of the group a list item belongs to.", 
                typeof(string), 0));

            attributes.Add(new AttributeDescriptor("GroupHeader", 
                "The header of the group a list item belongs to.", 
                typeof(string), 0));
        }

        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            refineMode = FindRefineMode.None;
            return new LinkedList<FlavorElement>();
        }

        public override object GetAttributeValue(Element element, string name)
        {
            var role = element.Role;
            // "selected" is answered only for the ListItem and Row roles; for the Cell role of
            // sub-items the name has no case in the switch and yields null.
            if (role == Role.ListItem || role == Role.Row)
            {
                if (name == "selected")
                {
                    // A canceled or faulted task, or an empty result, gives false; an error result
                    // is handed to Check first.
                    var r0 = ListView.Proxy.IsSelected(ListView.Handle, ToIndexStore());
                    if (r0.IsCanceled || r0.IsFaulted) { return false; }
                    if (r0.Result.IsErr) { r0.Result.Err.Value.Check(); }
                    if (r0.Result.Ok.HasValue) { return r0.Result.Ok.Value.AsType(); }
                    return false;
                }
            }

            switch (name)
            {
                case "checked":
                    // Read only when the element has the checkable capability; otherwise control
                    // breaks out of the switch and returns null, as it does for sub-item cells,
                    // which declare no capabilities.
                    if (element.HasCapability("checkable"))
                    {
                        var result = ListView.Proxy.GetSpecialValue(ListView.Handle, "checked", WinFormsArgumentInfo.Empty, ToIndexStore());
                        if (result.IsCanceled || result.IsFaulted) { return false; }
                        if (result.Result.IsErr) { result.Result.Err.Value.Check(); }
                        if (result.Result.Ok.HasValue) { return result.Result.Ok.Value.AsType(); }
                        return false;
                    }
                    break;
                case "index":
                // Both names return the item index; sub-items answer rowindex themselves with the
                // same value.
                case "rowindex":
                    return ItemIndex;
                case "text":
                    // Reads the member "text" at the IndexStore with case-insensitive binding, so
                    // a sub-item gets its own cell's text.
                    var r1 = ListView.Proxy.GetValue(ListView.Handle, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase, "text", ToIndexStore());
                    if (r1.IsCanceled || r1.IsFaulted) { return false; }
                    if (r1.Result.IsErr) { r1.Result.Err.Value.Check(); }
                    if (r1.Result.Ok.HasValue) { return r1.Result.Ok.Value.AsType(); }
                    return null;
                case "image":
                    var r2 = ListView.Proxy.GetSpecialValue(ListView.Handle, "image", WinFormsArgumentInfo.Empty, ToIndexStore());
                    if (r2.IsCanceled || r2.IsFaulted) { return false; }
                    if (r2.Result.IsErr) { r2.Result.Err.Value.Check(); }
                    if (r2.Result.Ok.HasValue) { return r2.Result.Ok.Value.AsType(); }
                    return null;
                case "groupname":
                    // Group values are read as the special values "group.name" and "group.header"
                    // at this item's IndexStore.
                    var r3 = ListView.Proxy.GetSpecialValue(ListView.Handle, "group.name", WinFormsArgumentInfo.Empty, ToIndexStore());
                    if (r3.IsCanceled || r3.IsFaulted) { return false; }
                    if (r3.Result.IsErr) { r3.Result.Err.Value.Check(); }
                    if (r3.Result.Ok.HasValue) { return r3.Result.Ok.Value.AsType(); }
                    return null;
                case "groupheader":
                    var r4 = ListView.Proxy.GetSpecialValue(ListView.Handle, "group.header", WinFormsArgumentInfo.Empty, ToIndexStore());
                    if (r4.IsCanceled || r4.IsFaulted) { return false; }
                    if (r4.Result.IsErr) { r4.Result.Err.Value.Check(); }
                    if (r4.Result.Ok.HasValue) { return r4.Result.Ok.Value.AsType(); }
                    return null;
            }

            return null;
        }

        public override void SetAttributeValue(Element element, string name, object value)
        {
            switch (name)
            {
                case "selected":
                    // The value is cast to bool and passed straight to Select, so true selects the
                    // item and false deselects it.
                    ThrowIfBadTaskResult<bool>(ListView.Proxy.Select(ListView.Handle, ToIndexStore(), (bool)value));
                    return;
                case "checked":
                    // The type is checked before the write; names other than the three handled
                    // here end in NotSupportedException.
                    AssertArgumentType(typeof(bool), value);
                    ThrowIfBadTaskResult(ListView.Proxy.SetSpecialValue(ListView.Handle,
                        new WinFormsArgumentInfo("checked", "bool", value),
                        ToIndexStore()));
                    return;
                case "text":
                    AssertArgumentType(typeof(string), value);
                    ThrowIfBadTaskResult(ListView.Proxy.SetSpecialValue(ListView.Handle,
                        new WinFormsArgumentInfo("text", "string", (string)value),
                        ToIndexStore()));
                    return;
            }

            throw new NotSupportedException("The operation is not supported.");
        }

        public override object InvokeAction(Element element, string name, object[] args)
        {
            switch (name)
            {
                case "select":
                    // Select takes no arguments; an empty type array requires that args hold none.
                    AssertArgumentTypes(new Type[0], args);
                    var r1 = ListView.Proxy.Select(ListView.Handle, ToIndexStore(), true);
                    if (r1.IsCanceled || r1.IsFaulted) { return false; }
                    if (r1.Result.IsErr) { r1.Result.Err.Value.Check(); }
                    if (r1.Result.Ok.HasValue) { return r1.Result.Ok.Value.AsType(); }
                    // Returns the task's converted value, or false when the task was canceled,
                    // faulted or empty.
                    return false;
            }

            throw new NotSupportedException("The operation is not supported.");
        }

        protected override object[] GetRuntimeTokenValues()
        {
            // List view tokens plus ItemIndex and the "ListViewItem" marker; sub-items append
            // their SubItemIndex after these.
            var values = ListView.GetRuntimeTokenValuesInternal();
            Array.Resize(ref values, values.Length + 2);
            values[values.Length - 2] = ItemIndex;
            values[values.Length - 1] = "ListViewItem";
            return values;
        }

        private IndexStore ToIndexStore()
        {
            var index1 = ItemIndex;
            // The type check lets one method address both cases: item 3 gives (3, -1), while the
            // sub-item at item 3, column 1 gives (3, 1).
            var index2 = this is WinFormsListViewSubItemFlavorElement sub ? sub.SubItemIndex : -1;
            return new IndexStore(index1, index2);
        }
    }
}
