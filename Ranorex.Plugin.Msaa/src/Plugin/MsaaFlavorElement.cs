/*
 * Wraps one MSAA accessible object plus child id as a flavor element. It reads and writes the
 * object's properties over COM, maps MSAA roles to element roles, and turns role-specific action
 * and attribute names into MSAA calls. InvokeAction, GetAttributeValue and SetAttributeValue
 * dispatch on the element's role first and fall back to the Accessible* methods for the generic
 * "accessible..." names. COM failures go through HandleException, which converts them into
 * RanorexException or NotSupportedException and can clear the per-instance valid flag that Valid
 * reports. Children and Parent build new instances over the same or related accessible objects and
 * run them through IsFiltered, which keeps an element, splices its children in its place, or drops
 * its whole subtree. A static counter touched by the constructor and finalizer periodically
 * reports unmanaged memory pressure to the GC.
 */
using Accessibility;
using NLog;
using Ranorex.Libs.Threading;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using System.Windows.Forms;

namespace Ranorex.Plugin
{
    using Ranorex.Core;
    using Ranorex.Core.WinApi;
    using Math = System.Math;
    using DateTime = System.DateTime;
    using SelectFlags = Ranorex.Core.WinApi.Msaa.SelectFlags;
    using ErrorCode = Ranorex.Core.WinApi.Msaa.ErrorCode;

    /// <summary>
    /// The MsaaFlavorElement is the base class for all elements requiring some level
    /// of Msaa functions for their implementation.<br/>
    /// It is this class that takes care of all the COM exception conversions and handling.
    /// To be able to create instances of this class, the corresponding members in
    /// <see cref="MsaaFlavor"/> must be overridden to return child element instances.
    /// </summary>
    /// <remarks>
    /// The children elements should override the following members:
    /// InvokeAction(), GetAttributeValue() and SetAttributeValue().
    /// </remarks>
    /// <seealso cref="Msaa"/>
    /// <seealso cref="MsaaFlavor"/>
    public class MsaaFlavorElement : FlavorElement
    {
        /// <summary>
        /// Used to trace converted exceptions and to warn when one of the fallback paths below
        /// fails.
        /// </summary>
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        //Currently, the .NET GC doesn't take into account unmanaged memory in it's heuristic
        private const long MEMORY_PRESSURE = 2000;
        /// <summary>
        /// The counter moves once per instance, but pressure is reported only once per 20
        /// instances, in one chunk of MEMORY_PRESSURE times this value (2000 * 20 = 40000 bytes).
        /// </summary>
        private const int MEMORY_PRESSURE_MULTIPLIER = 20;
        /// <summary>
        /// Count of instances constructed and not yet finalized, shared by all threads; it is
        /// changed only through Interlocked in the constructor and finalizer.
        /// </summary>
        private static long memoryPressureCounter;
        /// <summary>
        /// Starts true and is cleared only by the instance HandleException when a failure means the
        /// accessible object is gone; nothing sets it back to true.
        /// </summary>
        private bool valid;
        /// <summary>
        /// The COM accessible object; with childId it identifies the element. When childId equals
        /// Msaa.ChildIdSelf the element is the object itself, otherwise it is a simple child
        /// addressed through this object.
        /// </summary>
        private readonly IAccessible acc;
        private readonly int childId;
        /// <summary>
        /// Handed unchanged to every parent and child instance created here; IsFiltered asks it
        /// whether a native window sibling exists for a given handle.
        /// </summary>
        private readonly BucketInfo bucketInfo;
        /// <summary>
        /// When present, WindowHandle uses this window's handle instead of asking MSAA, and
        /// IsFiltered reads it on the source element to choose between single and tree removal.
        /// </summary>
        private readonly Win32FlavorElement parentWindow;
        /// <summary>
        /// Last rectangle seen with positive width and height; ElementRectangle falls back to it
        /// when a later query yields an empty rectangle.
        /// </summary>
        private Rectangle? lastKnownGoodRect;
        /// <summary>
        /// Holds a mapped role from one GetRole call to the next, and only when the caller asked
        /// for caching; the next call consumes it.
        /// </summary>
        private Role roleCache;

        /// <summary>
        /// See base implementation.<br/>
        /// Attempting to do an action that is not supported will throw an
        /// <see cref="NotSupportedException"/>.
        /// </summary>
        public override object InvokeAction(Element element, string name, object[] args)
        {
            // Everything inside the try, including the explicit NotSupportedException for form
            // actions, passes through HandleException before leaving; an unmatched name falls out
            // of the try to the final throw.
            try
            {
                // Each role branch handles only its own action names; any other name drops through
                // to AccessibleInvokeAction, so "press" on a link, for example, is tried as a
                // generic accessible action and then rejected.
                if (element.Role == Role.Button)
                {
                    if (name == "press")
                    {
                        // These actions take no arguments; checking against the empty type list
                        // rejects any args passed in.
                        AssertArgumentTypes(Type.EmptyTypes, args);
                        DoDefaultAction();
                        return null;
                    }
                }
                else if ((element.Role == Role.Cell) || (element.Role == Role.Column) || (element.Role == Role.Row))
                {
                    // Cells, columns and rows are selected through accSelect with TakeSelection,
                    // which makes this the only selected item, rather than through the default
                    // action.
                    if (name == "select")
                    {
                        AssertArgumentTypes(Type.EmptyTypes, args);
                        Select(SelectFlags.TakeSelection);
                        return null;
                    }
                }
                else if (element.Role == Role.Form)
                {
                    // These window actions cannot be done through MSAA on a form, so they are
                    // rejected here rather than tried as generic accessible actions.
                    if ((name == "activate") || (name == "close") || (name == "move") || (name == "resize"))
                    {
                        throw new NotSupportedException("The operation is not supported.");
                    }
                }
                else if (element.Role == Role.Link)
                {
                    // Opening a link is its MSAA default action, normally a click.
                    if (name == "open")
                    {
                        AssertArgumentTypes(Type.EmptyTypes, args);
                        DoDefaultAction();
                        return null;
                    }
                }
                else if ((element.Role == Role.ListItem) || (element.Role == Role.TreeItem))
                {
                    // List and tree items use the same exclusive accSelect selection as table
                    // cells.
                    if (name == "select")
                    {
                        AssertArgumentTypes(Type.EmptyTypes, args);
                        Select(SelectFlags.TakeSelection);
                        return null;
                    }
                }
                else if (element.Role == Role.MenuItem)
                {
                    // For menu items "select" means invoking the item, so the default action is
                    // used instead of accSelect.
                    if (name == "select")
                    {
                        AssertArgumentTypes(Type.EmptyTypes, args);
                        DoDefaultAction();
                        return null;
                    }
                }
                else if (element.Role == Role.RadioButton)
                {
                    // A radio button is selected by performing its default action, which normally
                    // checks it.
                    if (name == "select")
                    {
                        AssertArgumentTypes(Type.EmptyTypes, args);
                        DoDefaultAction();
                        return null;
                    }
                }
                else if ((element.Role == Role.TabPage) && (name == "select"))
                {
                    // Unlike the other branches, role and name are tested together here; a tab
                    // page with any other name goes on to the generic lookup like every other
                    // role.
                    AssertArgumentTypes(Type.EmptyTypes, args);
                    DoDefaultAction();
                    return null;
                }

                // Every role, including those without a branch above, ends with the generic MSAA
                // actions.
                object value;
                if (AccessibleInvokeAction(element, name, args, out value))
                    return value;
            }
            catch (Exception ex)
            {
                // Converts COM and invalid-object failures into Ranorex exceptions; a failure that
                // shows the object is gone also marks this element invalid.
                throw HandleException(ex);
            }

            // Reached only when neither the role branch nor the generic action list knew the name.
            throw new NotSupportedException("The operation is not supported.");
        }

        /// <summary>
        /// Base Msaa actions that were mapped into existing Ranorex actions have to be
        /// invoked with this method instead of the <see cref="InvokeAction"/> method.<br/>
        /// Thrown exceptions are converted into RanorexExceptions.
        /// </summary>
        public bool AccessibleInvokeAction(Element element, string name, object[] args, out object value)
        {
            // "accessibledodefaultaction" is the only generic action; it takes no arguments, and
            // its failures are already converted inside DoDefaultAction.
            if (name == "accessibledodefaultaction")
            {
                AssertArgumentTypes(Type.EmptyTypes, args);
                DoDefaultAction();
                value = null;
            }
            else
            {
                value = null;
                // False means the name is unknown here, not that the action failed, so callers can
                // keep looking or report it as unsupported.
                return false;
            }

            return true;
        }

        /// <summary>
        /// See base implementation.
        /// </summary>
        public override object GetAttributeValue(Element element, string name)
        {
            // Dispatches on the mapped role; names that return null in a branch are known to the
            // role, but MSAA cannot supply them. Names not matched in a branch fall through to
            // AccessibleGetAttributeValue, and an unknown name returns null instead of throwing.
            if (element.Role == Role.Button)
            {
                if (name == "text")
                    return Name;
                // State flags are tested with a bitwise AND, so any nonzero result means the flag
                // is set.
                if (name == "pressed")
                    return (State & AccessibleStates.Pressed) > 0;
            }
            else if (element.Role == Role.Cell)
            {
                if (name == "text")
                    return Value;
                // A row header sits outside the data columns, so it reports -1 instead of a
                // counted position.
                if (name == "columnindex")
                {
                    if (AccessibleRole == AccessibleRole.RowHeader)
                        return -1;
                    // Counting siblings is costly, so the index is computed only when both the
                    // element and the flavor allow expensive attributes, otherwise null. Role.Row
                    // is passed because a column index is the cell's position inside its row.
                    return (EvaluateExpensiveAttributes && MsaaFlavor.Instance.ExpensiveAttributesEnabled)
                        ? ComputeCellIndex(element, Role.Row)
                        : (object)null;
                }
                if (name == "rowindex")
                {
                    // A column header sits outside the data rows and reports -1.
                    if (AccessibleRole == AccessibleRole.ColumnHeader)
                        return -1;
                    // Mirror of columnindex: the row index is the cell's position inside its
                    // column.
                    return (EvaluateExpensiveAttributes && MsaaFlavor.Instance.ExpensiveAttributesEnabled)
                        ? ComputeCellIndex(element, Role.Column)
                        : (object)null;
                }
                // Header cells map to Role.Cell in MapRole, so this tells them apart by their MSAA
                // role.
                if (name == "isheader")
                    return IsHeader();
                if (name == "image")
                    return null;
                if (name == "selected")
                    return (State & AccessibleStates.Selected) > 0;
            }
            else if (element.Role == Role.CheckBox)
            {
                if (name == "text")
                    return Name;
                if (name == "checked")
                    return (State & AccessibleStates.Checked) > 0;
                // GetCheckState gives Checked precedence over Mixed when both flags are set.
                if (name == "checkstate")
                    return GetCheckState(State);
            }
            else if ((element.Role == Role.Column) || (element.Role == Role.Row))
            {
                // Index of a column or row among its same-role siblings, counted from 0, with a
                // header column or row left out of the count.
                if (name == "index")
                {
                    // Sibling counting is costly, so null is returned unless both
                    // expensive-attribute switches are on.
                    if (!EvaluateExpensiveAttributes || !MsaaFlavor.Instance.ExpensiveAttributesEnabled)
                        return null;
                    // A column or row whose first child is a header cell is itself the header and
                    // reports -1.
                    if (ColumnRowIsHeader(element, element.Role))
                        return -1;
                    Element firstSibling;
                    // Example: siblings [header row, row, row]; for the last one
                    // ComputeElementIndex counts two earlier rows, giving 2, and returns the
                    // header row as firstSibling, so the result below becomes 1.
                    var index = ComputeElementIndex(element, out firstSibling);
                    if (firstSibling != null && ColumnRowIsHeader(firstSibling, element.Role))
                        index -= 1;
                    return index;
                }
                if (name == "selected")
                    return (State & AccessibleStates.Selected) > 0;
                if (name == "text")
                    return Value;
            }
            else if ((element.Role == Role.ComboBox) || (element.Role == Role.List))
            {
                // Names that only combo boxes have are checked first; both roles share the
                // selected-item names, which this flavor cannot supply.
                if (element.Role == Role.ComboBox)
                {
                    if (name == "text")
                        return Value;
                    if (name == "dropdownvisible")
                        return null;
                }

                if (name == "selecteditemindex")
                    return null;
                if (name == "selecteditemtext")
                    return null;
            }
            else if (element.Role == Role.Container)
            {
                if (name == "caption")
                    return Name;
            }
            else if (element.Role == Role.DateTime)
            {
                // The value is parsed first and the name second with DateTime.TryParse under the
                // current culture; the first that parses wins, and null is returned if neither
                // does.
                if (name == "value")
                {
                    DateTime dateTime;
                    if (DateTime.TryParse(Value, out dateTime))
                        return dateTime;
                    if (DateTime.TryParse(Name, out dateTime))
                        return dateTime;
                    return null;
                }
            }
            else if (element.Role == Role.Form)
            {
                if (name == "title")
                    return Name;
                if (name == "appicon")
                    return null;
                if (name == "state")
                    return null;
            }
            else if (element.Role == Role.Link)
            {
                if (name == "text")
                    return Name;
                if (name == "url")
                {
                    var str = Value;
                    // Both an empty and a null accessible value yield null, meaning no URL.
                    return (str != string.Empty) ? str : null;
                }
            }
            else if (element.Role == Role.ListItem)
            {
                // ChildIndex counts all siblings, not only list items, unlike the same-role count
                // used for tab pages.
                if (name == "index")
                    return element.ChildIndex;
                if (name == "selected")
                    return (State & AccessibleStates.Selected) > 0;
                if (name == "text")
                    return Name;
                if (name == "image")
                    return null;
            }
            else if (element.Role == Role.MenuItem)
            {
                if (name == "checked")
                    return (State & AccessibleStates.Checked) > 0;
                if (name == "text")
                    return Name;
                if (name == "image")
                    return null;
            }
            else if (element.Role == Role.ProgressBar)
            {
                // Percent signs are trimmed from both ends before parsing, so "45%" gives 45.0; a
                // null value, or text that still does not parse, gives null.
                if (name == "value")
                {
                    var str = Value;
                    if (str != null)
                    {
                        str = str.Trim('%');
                        double val;
                        if (double.TryParse(str, out val))
                            return val;
                    }
                    return null;
                }
                if (name == "maxvalue")
                    return null;
                if (name == "minvalue")
                    return null;
            }
            else if (element.Role == Role.RadioButton)
            {
                if (name == "checked")
                    return (State & AccessibleStates.Checked) > 0;
                if (name == "text")
                    return Name;
            }
            else if ((element.Role == Role.ScrollBar) || (element.Role == Role.Slider))
            {
                // The position comes back from MSAA as text; a null or non-numeric value gives
                // null.
                if (name == "value")
                {
                    double val;
                    if (double.TryParse(Value, out val))
                        return val;
                    return null;
                }
                if (name == "maxvalue")
                    return null;
                if (name == "minvalue")
                    return null;
                if (name == "pagesize")
                    return null;
                // Only scroll bars know the style attribute; for sliders this name falls through
                // to the generic lookup.
                if ((element.Role == Role.ScrollBar) && (name == "style"))
                    return null;
            }
            else if (element.Role == Role.TabPage)
            {
                // Counts only earlier siblings with the same role and flavor, so other children
                // between tabs do not shift the index.
                if (name == "index")
                    return ComputeElementIndex(element);
                if (name == "selected")
                    return (State & AccessibleStates.Selected) > 0;
                if (name == "title")
                    return Name;
                if (name == "image")
                    return null;
            }
            else if (element.Role == Role.Text)
            {
                // Only static text carries a caption, and it is read from the name.
                if (name == "caption")
                    return (AccessibleRole == AccessibleRole.StaticText) ? Name : null;
                if (name == "text")
                {
                    // Static text and help balloons keep their text in the name; other text roles,
                    // such as editable fields, keep it in the value.
                    switch (AccessibleRole)
                    {
                        case AccessibleRole.HelpBalloon:
                        case AccessibleRole.StaticText:
                            return Name;
                        default:
                            return Value;
                    }
                }
                if (name == "selectionlength")
                    return null;
                if (name == "selectionstart")
                    return null;
                if (name == "selectiontext")
                    return null;
                if (name == "backgroundcolor")
                    return null;
                if (name == "textcolor")
                    return null;
            }
            else if (element.Role == Role.TitleBar)
            {
                if (name == "text")
                    return Value;
            }
            else if (element.Role == Role.ToolTip)
            {
                if (name == "text")
                    return Name;
            }
            else if (element.Role == Role.TreeItem)
            {
                if (name == "checked")
                    return (State & AccessibleStates.Checked) > 0;
                if (name == "expanded")
                    return (State & AccessibleStates.Expanded) > 0;
                if (name == "selected")
                    return (State & AccessibleStates.Selected) > 0;
                if (name == "text")
                    return Name;
                if (name == "image")
                    return null;
            }

            // Generic accessible attributes are tried last for every role.
            object value;
            if (AccessibleGetAttributeValue(element, name, out value))
                return value;

            // Unknown attribute names give null rather than an exception, unlike SetAttributeValue
            // and InvokeAction.
            return null;
        }

        /// <summary>
        /// Base Msaa attributes that were mapped into existing Ranorex attributes have to
        /// be queried with this method instead of the <see cref="GetAttributeValue"/> method.<br/>
        /// Thrown exceptions are converted into RanorexExceptions.
        /// </summary>
        public bool AccessibleGetAttributeValue(Element element, string name, out object value)
        {
            // Each "accessible..." name maps to one property; true with a null value means MSAA
            // had nothing, false means the name is unknown. The property getters catch or convert
            // their own failures.
            if (name == "accessibledefaultaction")
                value = DefaultAction;
            else if (name == "accessibledescription")
                value = Description;
            else if (name == "accessiblehelp")
                value = Help;
            else if (name == "accessiblehelptopic")
                value = HelpTopic;
            else if (name == "accessiblekeyboardshortcut")
                value = KeyboardShortcut;
            else if (name == "accessiblename")
                value = Name;
            else if (name == "accessiblerole")
                value = AccessibleRole;
            else if (name == "accessiblestate")
                value = State;
            else if (name == "accessiblevalue")
                value = Value;
            else if (name == "accessibleidentity")
                value = Msaa.GetIdentityString(acc, childId);
            else if (name == "accessiblewindowhandle")
            {
                // A zero handle means no window and is reported as null instead of IntPtr.Zero.
                var handle = WindowHandle;
                value = (handle != IntPtr.Zero) ? (object)handle : null;
            }
            else
            {
                value = null;
                return false;
            }

            return true;
        }

        /// <summary>
        /// See base implementation.<br/>
        /// Attempting to set an attribute that is not supported will throw an
        /// <see cref="NotSupportedException"/>.
        /// </summary>
        public override void SetAttributeValue(Element element, string name, object value)
        {
            // Only the role-specific part is wrapped here; AccessibleSetAttributeValue converts
            // its own exceptions.
            try
            {
                if (element.Role == Role.CheckBox)
                {
                    if (name == "checked")
                    {
                        // The value's type is checked against bool before the cast below.
                        AssertArgumentType(typeof(bool), value);
                        // True maps to Checked and false to Unchecked; Indeterminate can only be
                        // asked for through "checkstate".
                        SetCheckState((bool)value ? CheckState.Checked : CheckState.Unchecked);
                        return;
                    }
                    if (name == "checkstate")
                    {
                        AssertArgumentType(typeof(CheckState), value);
                        // SetCheckState performs the default action until the state matches, which
                        // can throw a RanorexException when it never does.
                        SetCheckState((CheckState)value);
                        return;
                    }
                }
                else if ((element.Role == Role.Cell) || (element.Role == Role.Column) || (element.Role == Role.Row))
                {
                    if (name == "selected")
                    {
                        AssertArgumentType(typeof(bool), value);
                        // True adds the element to the selection and false removes it, leaving
                        // other selected items alone, unlike the exclusive TakeSelection used by
                        // the select action.
                        Select((bool)value ? SelectFlags.AddSelection : SelectFlags.RemoveSelection);
                        return;
                    }
                }
                else if ((element.Role == Role.ComboBox) || (element.Role == Role.List))
                {
                    if (element.Role == Role.ComboBox)
                    {
                        if (name == "text")
                        {
                            AssertArgumentType(typeof(string), value);
                            // Combo box text is written through the accessible value.
                            Value = (string)value;
                            return;
                        }
                        if (name == "dropdownvisible")
                            throw new NotSupportedException("The operation is not supported.");
                    }

                    // The selected-item attributes cannot be set through MSAA for either role.
                    if (name == "selecteditemindex")
                        throw new NotSupportedException("The operation is not supported.");
                    if (name == "selecteditemtext")
                        throw new NotSupportedException("The operation is not supported.");
                }
                else if (element.Role == Role.Form)
                {
                    if (name == "state")
                        throw new NotSupportedException("The operation is not supported.");
                }
                else if (element.Role == Role.ListItem)
                {
                    if (name == "selected")
                    {
                        AssertArgumentType(typeof(bool), value);
                        // Same add-or-remove selection as for table cells.
                        Select((bool)value ? SelectFlags.AddSelection : SelectFlags.RemoveSelection);
                        return;
                    }
                }
                else if (element.Role == Role.MenuItem)
                {
                    if (name == "checked")
                        throw new NotSupportedException("The operation is not supported.");
                }
                else if ((element.Role == Role.ScrollBar) || (element.Role == Role.Slider))
                {
                    if (name == "value")
                    {
                        AssertArgumentType(typeof(double), value);
                        // The number is turned into text with the current culture's ToString
                        // before it is written as the accessible value.
                        Value = ((double)value).ToString();
                        return;
                    }
                }
                else if (element.Role == Role.Text)
                {
                    if (name == "text")
                    {
                        AssertArgumentType(typeof(string), value);
                        // Text fields are written through the accessible value as well.
                        Value = (string)value;
                        return;
                    }
                }
                else if (element.Role == Role.TreeItem)
                {
                    if (name == "expanded")
                    {
                        AssertArgumentType(typeof(bool), value);
                        // Expanding or collapsing is done through the default action, repeated and
                        // checked by SetExpanded.
                        SetExpanded((bool)value);
                        return;
                    }
                    if (name == "selected")
                    {
                        AssertArgumentType(typeof(bool), value);
                        Select((bool)value ? SelectFlags.AddSelection : SelectFlags.RemoveSelection);
                        return;
                    }
                    if (name == "checked")
                        throw new NotSupportedException("The operation is not supported.");
                }
            }
            catch (Exception ex)
            {
                throw HandleException(ex);
            }

            // Reached when the role branch did not handle the name; the generic writable names are
            // tried last.
            if (AccessibleSetAttributeValue(element, name, value))
                return;
            // Neither the role branch nor the generic list accepted the name.
            throw new NotSupportedException("The operation is not supported.");
        }

        /// <summary>
        /// Base Msaa attributes that were mapped into existing Ranorex attributes have to
        /// be sent with this method instead of the <see cref="SetAttributeValue"/>
        /// method.<br/>
        /// Thrown exceptions are converted into RanorexExceptions.
        /// </summary>
        public bool AccessibleSetAttributeValue(Element element, string name, object value)
        {
            try
            {
                // Only the name and the value are writable, and both must be strings; false means
                // the name is unknown here.
                if (name == "accessiblename")
                {
                    AssertArgumentType(typeof(string), value);
                    Name = (string)value;
                }
                else if (name == "accessiblevalue")
                {
                    AssertArgumentType(typeof(string), value);
                    Value = (string)value;
                }
                else
                    return false;
                return true;
            }
            catch (Exception ex)
            {
                throw HandleException(ex);
            }
        }

        /// <summary>
        /// Checked takes precedence over Mixed: both flags give Checked, Mixed alone gives
        /// Indeterminate, and neither gives Unchecked.
        /// </summary>
        private static CheckState GetCheckState(AccessibleStates state)
        {
            if ((state & AccessibleStates.Checked) > 0)
                return CheckState.Checked;
            return ((state & AccessibleStates.Mixed) > 0)
                ? CheckState.Indeterminate
                : CheckState.Unchecked;
        }

        /// <summary>
        /// Convenience overload that discards the first matching sibling.
        /// </summary>
        private static int ComputeElementIndex(Element element)
        {
            Element firstSibling;
            return ComputeElementIndex(element, out firstSibling);
        }

        /// <summary>
        /// Returns the number of earlier siblings that share the element's role and flavor name,
        /// which is its zero-based index among like siblings. firstSibling ends up as the first
        /// such sibling, or the element itself when none precede it; without a parent the index is
        /// 0.
        /// </summary>
        private static int ComputeElementIndex(Element element, out Element firstSibling)
        {
            var index = 0;

            firstSibling = element;
            var parent = element.Parent;
            if (parent != null)
            {
                var role = element.Role;
                var flavorName = element.FlavorName;
                var siblings = parent.Children;
                // Clamped to the sibling count so siblings[i] stays in range if ChildIndex exceeds
                // the current children list.
                var limit = Math.Min(element.ChildIndex, siblings.Count);
                for (var i = 0; i < limit; i++)
                {
                    var sibling = siblings[i];
                    if (sibling.Role == role && sibling.FlavorName == flavorName)
                    {
                        index++;
                        // Only the first match is kept, because firstSibling still equals the
                        // element until then.
                        if (firstSibling == element)
                            firstSibling = sibling;
                    }
                }
            }

            return index;
        }

        private static bool IsHeader(AccessibleRole accRole)
        {
            return accRole == AccessibleRole.ColumnHeader || accRole == AccessibleRole.RowHeader;
        }

        /// <summary>
        /// Returns -1 when there is no parent. If the parent has the requested role, or is neither
        /// a column nor a row, the cell is counted among its like siblings. Otherwise the parent is
        /// the other kind, and its own index is used; for example, a cell under a Column parent
        /// asked for its column index returns that column's Index.
        /// </summary>
        private static int ComputeCellIndex(Element element, Role parentRole)
        {
            var index = -1;
            var parent = element.Parent;
            if (parent != null)
            {
                var role = parent.Role;
                if (role == parentRole ||
                    (role != Role.Column && role != Role.Row))
                {
                    Element firstSibling;
                    // firstSibling is the first like sibling; it decides below whether a leading
                    // header was counted.
                    index = ComputeElementIndex(element, out firstSibling);
                    
                    // Exclude table headers from count
                    var accessible = (firstSibling != null)
                        ? firstSibling.As<Accessible>()
                        : null;
                    if (accessible != null)
                    {
                        var accRole = accessible.Role;
                        // The count drops by one when the first like sibling is a header of the
                        // matching kind, or, for a row, when the row itself is a header row
                        // because its first child is a column header. When the parent is neither a
                        // column nor a row, no adjustment is made.
                        if ((role == Role.Column && accRole == AccessibleRole.ColumnHeader) ||
                            (role == Role.Row && (accRole == AccessibleRole.RowHeader || ColumnRowIsHeader(parent, role))))
                        {
                            index -= 1;
                        }
                    }
                }
                else
                {
                    // Here the parent is the column or row of the other kind, so its own index
                    // gives the answer.
                    index = (parent.Role == Role.Column)
                        ? Column.FromElement(parent).Index
                        : Row.FromElement(parent).Index;
                }
            }

            return index;
        }

        /// <summary>
        /// Decides from the first child's MSAA role: a column led by a row header, or a row led by
        /// a column header, counts as a header. An element with no children, or a first child
        /// without an Accessible adapter, is not a header.
        /// </summary>
        private static bool ColumnRowIsHeader(Element element, Role role)
        {
            var isHeader = false;
            var children = element.Children;
            if (children.Count > 0)
            {
                var accessible = children[0].As<Accessible>();
                if (accessible != null)
                {
                    var accRole = accessible.Role;
                    isHeader = role == Role.Column
                        ? accRole == AccessibleRole.RowHeader
                        : accRole == AccessibleRole.ColumnHeader;
                }
            }
            return isHeader;
        }

        /// <summary>
        /// Performs the default action until the mapped check state equals the target, waiting up
        /// to 500 ms after each action for the state to change. At most three actions run (retries
        /// 0, 1, 2); on the fourth pass retries is 3 and the loop breaks. A state that does not
        /// change within a wait also ends the loop, and both cases throw.
        /// </summary>
        private void SetCheckState(CheckState value)
        {
            AccessibleStates lastState;
            var retries = 0;
            // WaitForStateChange writes each fresh read back into oldState, so every pass tests
            // the latest state without another query.
            var oldState = State;
            do
            {
                lastState = oldState;
                if (GetCheckState(oldState) == value)
                    return;
                if (retries > 2)
                    break;
                retries += 1;
                DoDefaultAction();
            } while (WaitForStateChange(ref oldState, lastState));

            throw new RanorexException(
                "Could not set CheckState to '" + value.ToString() + "' by performing default action.");
        }

        /// <summary>
        /// Same retry pattern as SetCheckState, but with at most two default actions. The target
        /// counts as reached once the opposite flag is absent: expanding succeeds when Collapsed is
        /// clear, collapsing when Expanded is clear, so an item with neither flag returns at once.
        /// </summary>
        private void SetExpanded(bool expanded)
        {
            AccessibleStates lastState;
            var retries = 0;
            var oldState = State;
            do
            {
                lastState = oldState;
                if (expanded && (oldState & AccessibleStates.Collapsed) == 0 ||
                    ((!expanded) && (oldState & AccessibleStates.Expanded) == 0))
                    return;
                if (retries > 1)
                    break;
                retries += 1;
                DoDefaultAction();
            } while (WaitForStateChange(ref oldState, lastState));

            throw new RanorexException(
                "Could not set Expanded to '" + expanded.ToString() + "' by performing default action.");
        }

        /// <summary>
        /// Polls State every 10 ms, storing each read in state, until it differs from lastState
        /// (true) or 500 ms have passed (false).
        /// </summary>
        private bool WaitForStateChange(ref AccessibleStates state, AccessibleStates lastState)
        {
            var start = DateTime.Now;
            while (lastState == (state = State))
            {
                if (DateTime.Now - start <= new TimeSpan(0, 0, 0, 0, 500))
                    ThreadOps.TracedSleep(10);
                else
                    return false;
            }

            return true;
        }

        private bool IsHeader()
        {
            return IsHeader(AccessibleRole);
        }

        /// <summary>
        /// Creates a new instance of MsaaFlavorElement.
        /// </summary>
        /// <param name="acc"><see cref="IAccessible"/> instance of the element.</param>
        /// <param name="childId">Child id of the element inside the acc instance.</param>
        /// <param name="bucketInfo">Reference to the msaa bucket info.</param>
        public MsaaFlavorElement(IAccessible acc, int childId, BucketInfo bucketInfo)
            : this(acc, childId, bucketInfo, null)
        {
        }

        /// <summary>
        /// Creates a new instance of MsaaFlavorElement.
        /// </summary>
        /// <param name="acc"><see cref="IAccessible"/> instance of the element.</param>
        /// <param name="childId">Child id of the element inside the acc instance.</param>
        /// <param name="bucketInfo">Reference to the msaa bucket info.</param>
        /// <param name="parentWindow">The window element that contains the MSAA element or null if not available.</param>
        public MsaaFlavorElement(IAccessible acc, int childId, BucketInfo bucketInfo, Win32FlavorElement parentWindow)
            : this(acc, childId, bucketInfo, MsaaFlavor.name, parentWindow)
        {
        }

        /// <summary>
        /// Creates a new instance of MsaaFlavorElement for MsaaFlavorElement types other than MsaaFlavor.name.
        /// </summary>
        /// <param name="acc"><see cref="IAccessible"/> instance of the element.</param>
        /// <param name="childId">Child id of the element inside the acc instance.</param>
        /// <param name="parentWindow">The window element that contains the MSAA element or null if not available.</param>
        protected MsaaFlavorElement(IAccessible acc, int childId, BucketInfo bucketInfo, string flavorName, Win32FlavorElement parentWindow)
            : base(flavorName)
        {
            this.acc = acc;
            this.childId = childId;
            this.bucketInfo = bucketInfo;
            this.parentWindow = parentWindow;
            // A new element starts valid; only the instance HandleException clears the flag.
            this.valid = true;

            // Interlocked keeps the count consistent across threads. Pressure is added whenever
            // the new count modulo 20 is 10, so counts 10, 30 and 50 each add 40000 bytes, which
            // is about 2000 bytes per live element.
            if (Interlocked.Increment(ref memoryPressureCounter) % MEMORY_PRESSURE_MULTIPLIER == MEMORY_PRESSURE_MULTIPLIER/2)
                GC.AddMemoryPressure(MEMORY_PRESSURE * MEMORY_PRESSURE_MULTIPLIER);
        }

        ~MsaaFlavorElement()
        {
            // Decrement plus one is the count before this instance left, so removal fires at the
            // same counts (10, 30, ...) where addition fired, and added and removed amounts match.
            if ((Interlocked.Decrement(ref memoryPressureCounter) + 1) % MEMORY_PRESSURE_MULTIPLIER == MEMORY_PRESSURE_MULTIPLIER/2)
                GC.RemoveMemoryPressure(MEMORY_PRESSURE * MEMORY_PRESSURE_MULTIPLIER);
        }

        /// <summary>
        /// Gets a description of the default action of the element.
        /// </summary>
        public string DefaultAction
        {
            get
            {
                // Failures are converted with setInvalidIfEFail false, so a plain E_FAIL on this
                // optional property does not mark the element invalid; the exception is dropped
                // and null returned.
                string value = null;
                try
                {
                    // FixNullCharacters cuts the text at the first null character, and an empty
                    // result is reported as null.
                    value = FixNullCharacters(acc.get_accDefaultAction(childId));
                    if (value == string.Empty)
                        value = null;
                }
                catch (Exception ex)
                {
                    HandleException(ex, false);
                }

                return value;
            }
        }

        /// <summary>
        /// Gets a description of the element.
        /// </summary>
        public string Description
        {
            get
            {
                string value = null;
                try
                {
                    // Same handling as DefaultAction: cut at a null character, empty becomes null,
                    // and failures give null without invalidating on E_FAIL.
                    value = FixNullCharacters(acc.get_accDescription(childId));
                    if (value == string.Empty)
                        value = null;
                }
                catch (Exception ex)
                {
                    HandleException(ex, false);
                }

                return value;
            }
        }

        /// <summary>
        /// Gets the help information associated with the element.
        /// </summary>
        public string Help
        {
            get
            {
                string value = null;
                try
                {
                    // Same handling as DefaultAction for the help text.
                    value = FixNullCharacters(acc.get_accHelp(childId));
                    if (value == string.Empty)
                        value = null;
                }
                catch (Exception ex)
                {
                    HandleException(ex, false);
                }

                return value;
            }
        }

        /// <summary>
        /// Gets the full path of the WinHelp file associated with the element and the
        /// associated topic ID.<br/>
        /// Format: &lt;Path&gt;:&lt;TopicId&gt;
        /// </summary>
        public string HelpTopic
        {
            get
            {
                // Combines the help file and topic id as "file:id"; for example, file "app.hlp"
                // with topic 12 gives "app.hlp:12". Without a help file the result is null,
                // whatever the topic id.
                string value = null;
                try
                {
                    string helpFile;
                    var topicId = acc.get_accHelpTopic(out helpFile, childId);
                    helpFile = FixNullCharacters(helpFile);
                    if (!string.IsNullOrEmpty(helpFile))
                        value = helpFile + ":" + topicId.ToString();
                }
                catch (Exception ex)
                {
                    HandleException(ex, false);
                }

                return value;
            }
        }

        /// <summary>
        /// Gets the description of the element's shortcut key.
        /// </summary>
        public string KeyboardShortcut
        {
            get
            {
                string value = null;
                try
                {
                    // Same handling as DefaultAction for the shortcut text.
                    value = FixNullCharacters(acc.get_accKeyboardShortcut(childId));
                    if (value == string.Empty)
                        value = null;
                }
                catch (Exception ex)
                {
                    HandleException(ex, false);
                }

                return value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the element.
        /// </summary>
        public string Name
        {
            get
            {
                // Unlike the optional properties, an E_FAIL here marks the element invalid, and
                // the converted exception is not rethrown, so the getter returns null. An empty
                // name stays empty rather than becoming null.
                string value = null;
                try
                {
                    value = FixNullCharacters(acc.get_accName(childId));
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }

                return value;
            }
            set
            {
                try
                {
                    // The setter rethrows the converted exception, so a failed write surfaces to
                    // the caller.
                    acc.set_accName(childId, value);
                }
                catch (Exception ex)
                {
                    throw HandleException(ex);
                }
            }
        }

        /// <summary>
        /// Gets the element's role as defined in
        /// <see cref="System.Windows.Forms.AccessibleRole"/>.
        /// </summary>
        public AccessibleRole AccessibleRole
        {
            get
            {
                // Falls back to None when MSAA returns null or the call fails; the returned
                // variant is cast to the WinForms enum, whose values match the MSAA role
                // constants.
                var role = AccessibleRole.None;
                try
                {
                    var value = acc.get_accRole(childId);
                    if (value != null)
                        role = (AccessibleRole)value;
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }

                return role;
            }
        }

        /// <summary>
        /// Gets the element's state as defined in
        /// <see cref="System.Windows.Forms.AccessibleStates"/>.
        /// </summary>
        public AccessibleStates State
        {
            get
            {
                // Falls back to None when MSAA returns null or the call fails; the result is cast
                // to the WinForms state flags.
                var state = AccessibleStates.None;
                try
                {
                    var value = acc.get_accState(childId);
                    if (value != null)
                        state = (AccessibleStates)value;
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }

                // fix for broken TaskList
                if (Win32Flavor.GetClassName(WindowHandle).Equals("MSTaskListWClass") &&
                    (state & AccessibleStates.Invisible) > 0)
                {
                    // For windows of that class, an Invisible state is replaced by Selectable
                    // alone, dropping all other flags, so such items pass IsNotInvisible and the
                    // filter. Every State read therefore also queries WindowHandle.
                    state = AccessibleStates.Selectable;
                }

                return state;
            }
        }

        /// <summary>
        /// Gets or sets the value of the element.
        /// </summary>
        public string Value
        {
            get
            {
                // Read like Name: cut at a null character, empty kept, failures converted without
                // rethrow and able to mark the element invalid.
                string value = null;
                try
                {
                    value = FixNullCharacters(acc.get_accValue(childId));
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }

                return value;
            }
            set
            {
                try
                {
                    // Rethrows converted failures, so SetAttributeValue callers see why a write
                    // failed.
                    acc.set_accValue(childId, value);
                }
                catch (Exception ex)
                {
                    throw HandleException(ex);
                }
            }
        }

        /// <summary>
        /// Gets the number of child msaa children.
        /// </summary>
        public int ChildCount
        {
            get
            {
                // Simple children, addressed by a child id instead of their own object, cannot
                // have children.
                if (childId != Msaa.ChildIdSelf)
                    return 0;

                var count = 0;
                try
                {
                    // A failure gives 0 without marking the element invalid, and a negative count
                    // is clamped to 0 below.
                    count = acc.accChildCount;
                }
                catch (Exception ex)
                {
                    HandleException(ex, false);
                }

                return Math.Max(count, 0);
            }
        }

        /// <summary>
        /// Gets a <see cref="IList{T}"/> containing all the children of the element.
        /// </summary>
        public virtual IList<MsaaFlavorElement> Children
        {
            // Always returns the filtered list; GetChildren(false) gives the raw one.
            get { return GetChildren(true); }
        }

        /// <summary>
        /// Gets the parent element.
        /// </summary>
        public MsaaFlavorElement Parent
        {
            get
            {
                // The parent of a simple child is its own accessible object viewed as itself.
                if (childId > Msaa.ChildIdSelf)
                    return new MsaaFlavorElement(acc, Msaa.ChildIdSelf, bucketInfo);

                MsaaFlavorElement pEle = null;
                try
                {
                    var pAcc = acc.accParent as IAccessible;
                    if (pAcc != null)
                    {
                        pEle = new MsaaFlavorElement(pAcc, Msaa.ChildIdSelf, bucketInfo);
                        // RemoveSingle moves on to the next ancestor through a recursive Parent
                        // call, which may skip several levels; RemoveTree gives null. A failure
                        // also gives null and may mark this element invalid.
                        var removal = IsFiltered(pEle, this);
                        if (removal == FilterResult.RemoveSingle)
                            pEle = pEle.Parent;
                        else if (removal == FilterResult.RemoveTree)
                            pEle = null;
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }

                return pEle;
            }
        }

        /// <summary>
        /// Gets the element's native <see cref="IAccessible"/> instance.
        /// </summary>
        public IAccessible Acc
        {
            get { return acc; }
        }

        /// <summary>
        /// Gets the element's child id in it's IAccessible.
        /// </summary>
        public int ChildId
        {
            get { return childId; }
        }

        /// <summary>
        /// Gets the window handle associated with the element.<br/>
        /// IntPtr.Zero if no such window handle exists.
        /// </summary>
        public IntPtr WindowHandle
        {
            get
            {
                var handle = IntPtr.Zero;
                // A known parent window takes priority; otherwise MSAA is asked, and on failure
                // the handle stays zero.
                if (parentWindow != null)
                    handle = parentWindow.Handle;
                else
                {
                    try
                    {
                        handle = Msaa.WindowFromAccessibleObject(acc);
                    }
                    catch (Exception ex)
                    {
                        HandleException(ex);
                    }   
                }

                return handle;
            }
        }

        /// <summary>
        /// See base implementation.
        /// </summary>
        public override Rectangle ElementRectangle
        {
            get
            {
                Rectangle rect;
                try
                {
                    int left, top, width, height;
                    // MSAA returns the location through out parameters, which are wrapped into a
                    // rectangle here.
                    acc.accLocation(out left, out top, out width, out height, childId);
                    rect = new Rectangle(left, top, width, height);
                    rect = Geometry.Normalize(rect);
                    // Only rectangles with positive size are remembered as the fallback.
                    if (!rect.IsEmpty && rect.Width > 0 && rect.Height > 0)
                    {
                        lastKnownGoodRect = rect;
                    }
                    // DotNetBar workaround -> IAccessible.accLocation is buggy for menu popups
                    try
                    {
                        Rectangle windowRect;
                        // A menu popup reported at the origin with a positive size is taken as
                        // relative to its window and shifted by the window's screen position; for
                        // example, (0,0,120,80) in a window at (300,200) becomes (300,200,120,80).
                        // A failure here is only logged, and the unshifted rectangle is kept.
                        if (left == 0 && top == 0 && width > 0 && height > 0 &&
                            AccessibleRole == AccessibleRole.MenuPopup &&
                            Win32.GetWindowRect(WindowHandle, out windowRect))
                        {
                            rect.Offset(windowRect.Location);
                        }
                    }
                    catch (Exception ex)
                    {
                        logger.Warn(() => "DotNetBar workaround for ElementRectangle failed. " + ex);
                    }
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                    // A failed query yields an empty rectangle, which the fallback below may
                    // replace.
                    rect = Rectangle.Empty;
                }

                // An empty rectangle, whether from a failure or a zero-size answer, is replaced by
                // the last good one when one exists.
                if (rect.IsEmpty && lastKnownGoodRect.HasValue)
                    rect = lastKnownGoodRect.Value;
                return rect;
            }
        }

        /// <summary>
        /// See base implementation.
        /// </summary>
        public override bool Enabled
        {
            // An element is disabled exactly when MSAA reports Unavailable.
            get { return (State & AccessibleStates.Unavailable) == 0; }
        }

        /// <summary>
        /// See base implementation.
        /// </summary>
        public override bool HasFocus
        {
            get { return (State & AccessibleStates.Focused) > 0; }
        }

        /// <summary>
        /// See base implementation.
        /// </summary>
        public override bool IsClientRectangle
        {
            // accLocation reports screen coordinates, so the rectangle is never client-relative.
            get { return false; }
        }

        /// <summary>
        /// See base implementation.
        /// </summary>
        public override bool Valid
        {
            get
            {
                // Once cleared, validity never returns, so later calls skip all checks.
                if (!valid)
                    return valid;

                // check if top level window is invalid to avoid COM exceptions
                if (WindowHandle != IntPtr.Zero &&
                    !Win32.IsWindow(WindowHandle))
                    return false;

                // get_accRole serves as a cheap probe; a failure clears valid through
                // HandleException. A dead window handle above returns false without clearing the
                // flag.
                try
                {
                    acc.get_accRole(childId);
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }

                return valid;
            }
        }

        /// <summary>
        /// See base implementation.
        /// </summary>
        public override bool Visible
        {
            get
            {
                // implement visible on MsaaFlavor as it is rarely used, but costs performance
                var rect = ElementRectangle;
                // Visible means a positive size, not Offscreen and not Invisible; the rectangle
                // and state are re-queried on each call.
                var state = State;
                return rect.Width > 0 && rect.Height > 0 &&
                    ((state & AccessibleStates.Offscreen) == 0) &&
                    IsNotInvisible(state);
            }
        }

        /// <summary>
        /// Perform the element's default action.
        /// </summary>
        public void DoDefaultAction()
        {
            try
            {
                // Converted failures are rethrown, so callers such as SetCheckState stop at the
                // first failure.
                acc.accDoDefaultAction(childId);
            }
            catch (Exception ex)
            {
                throw HandleException(ex);
            }
        }

        /// <summary>
        /// Manipulates the selection of the element based on
        /// <see cref="Ranorex.Core.WinApi.Msaa.SelectFlags"/> provided.
        /// </summary>
        public void Select(SelectFlags flag)
        {
            try
            {
                // The flags are passed to accSelect as their integer value.
                acc.accSelect((int)flag, childId);
            }
            catch (Exception ex)
            {
                throw HandleException(ex);
            }
        }

        /// <summary>
        /// See base implementation.
        /// </summary>
        public override bool IsEqual(FlavorElement flavorElem)                             
        {
            // Identical instance first, then same COM object, where only the child id decides.
            if (this == flavorElem) return true;

            var elem = flavorElem as MsaaFlavorElement;
            if (elem == null) return false;

            if (acc == elem.acc) return childId == elem.childId;

            // Different COM objects may wrap the same UI element, so they are compared by role,
            // name, rectangle, child count and value, all queried afresh from both sides.
            return elem.AccessibleRole == AccessibleRole && elem.Name == Name &&
                elem.ElementRectangle == ElementRectangle && elem.ChildCount == ChildCount &&
                elem.Value == Value;
        }

        /// <summary>
        /// See base implementation.
        /// </summary>
        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
        {
            // Finds the accessible object at the point and walks its parents until reaching this
            // element, building a list that runs from just below this element down to the hit
            // element. Returns an empty list when nothing is at the point, and null when the walk
            // runs out of parents without meeting this element.
            refineMode = FindRefineMode.None;
            int childId;
            var obj = Msaa.AccessibleObjectFromPoint(screenLocation, out childId);
            if (obj == null)
                return new LinkedList<FlavorElement>();

            if (MsaaFlavor.Instance.FromPointRefineEnabled)
                refineMode = FindRefineMode.SearchHierarchy;

            var lineage = new LinkedList<FlavorElement>();
            var startEle = new MsaaFlavorElement(obj, childId, bucketInfo);
            // The loop ends on reaching this element, which is not added itself.
            while (!IsEqual(startEle))
            {
                // Elements are skipped until one contains the point; each skip sets
                // SearchHierarchy so the caller refines the search. After the first addition every
                // ancestor is added whatever its rectangle.
                if (lineage.Count > 0 || startEle.ElementRectangle.Contains(screenLocation))
                    lineage.AddFirst(startEle);
                else
                    refineMode = FindRefineMode.SearchHierarchy;
                startEle = startEle.Parent;
                if (startEle == null)
                {
                    // Null tells the caller that the element at the point lies outside this
                    // element's subtree.
                    return null;
                }
                // Passing through an outline switches the refine mode to a full search.
                if( startEle.AccessibleRole == AccessibleRole.Outline )
                    refineMode = FindRefineMode.SearchAll;
            }

            return lineage;
        }

        /// <summary>
        /// See base implementation.
        /// </summary>
        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities,
                                                    out string preferredCap)
        {
            // The role is mapped without caching, and the MSAA capability is the only one offered.
            role = GetRole(false);
            capabilities = new [] { MsaaPlugin.MsaaCapabilityName };
            preferredCap = null;
        }

        /// <summary>
        /// See base implementation.<br/>
        /// Empty implementation, always returns <c>false</c>.
        /// </summary>
        /// <returns><c>false</c></returns>
        public override bool EnsureVisible()
        {
            // Scrolling into view is not available through this flavor.
            return false;
        }

        /// <summary>
        /// Attempts to bring the element into focus.<br/>
        /// First, the window containing the element is focused. Then, using
        /// <see cref="Select"/> with the <see cref="SelectFlags.TakeFocus"/>
        /// flag.
        /// </summary>
        public override void Focus()
        {
            try
            {
                // The containing window is focused first, then accSelect takes focus inside it.
                // Failures are converted but not rethrown, so a failed focus is silent apart from
                // possibly marking the element invalid.
                var hwnd = WindowHandle;
                if (hwnd != IntPtr.Zero)
                    new Win32FlavorElement(hwnd).Focus();
                Select(SelectFlags.TakeFocus);
            }
            catch (Exception ex)
            {
                HandleException(ex);
            }
        }

        internal static bool IsNotInvisible(AccessibleStates state)
        {
            return (state & AccessibleStates.Invisible) == 0;
        }

        /// <summary>
        /// Rebuilds a flat list of outline items into a hierarchy, reading each item's value as its
        /// level. A stack holds the current path, and each item becomes a child of the nearest
        /// earlier item with a lower level. The self element and items without a level stay at the
        /// top. Example: levels 0,1,1,0 for A,B,C,D give A with children B and C, followed by D.
        /// With neededRoot, only that item's children are returned.
        /// </summary>
        internal static IList<MsaaFlavorElement> RearrangeTreeItems(IList<MsaaFlavorElement> originalChildren, MsaaFlavorElement neededRoot)
        {
            if (originalChildren.Count == 0)
                return originalChildren;

            // The synthetic root has level int.MinValue, which TryParseLevel never accepts, so
            // every parsed level is higher and the root is never popped off the stack.
            var root = new MsaaTreeItemFlavorElement(int.MinValue, null, -1, null);
            MsaaTreeItemFlavorElement current = null;
            var levelStack = new Stack<MsaaTreeItemFlavorElement>(originalChildren.Count);
            levelStack.Push(root);
            foreach (var child in originalChildren)
            {
                if (child.childId == Msaa.ChildIdSelf)
                {
                    root.AddChild(child);
                    continue;
                }

                // Matched by child id only, since the rebuilt items are new instances.
                var isNeededRoot = neededRoot != null && neededRoot.childId == child.childId;

                int level;
                if (TryParseLevel(child.Value, out level))
                {
                    // Once the needed item is found, the first later item at a lower level lies
                    // outside its subtree, so scanning stops.
                    if (current != null && level < current.Level)
                        break;
                    while (true)
                    {
                        var parent = levelStack.Peek();
                        var parentLevel = parent.Level;
                        // The first stack entry with a lower level becomes the parent; entries at
                        // the same or a deeper level are popped. In the example, C pops B and
                        // lands under A.
                        if (level > parentLevel)
                        {
                            var item = new MsaaTreeItemFlavorElement(level, child.acc, child.childId, child.bucketInfo);
                            parent.AddChild(item);
                            levelStack.Push(item);
                            if (isNeededRoot)
                                current = item;    
                            break;
                        }
                        levelStack.Pop();
                    }
                    continue;
                }
                else if (isNeededRoot)
                {
                    // The needed item has no parsable level, so it cannot have regrouped children.
                    return new MsaaFlavorElement[0];
                }

                root.AddChild(child);
            }

            // The needed item's children if it was found, otherwise the top-level items.
            return (current ?? root).Children;
        }

        /// <summary>
        /// Rejects int.MinValue because that level is reserved for the synthetic root.
        /// </summary>
        internal static bool TryParseLevel(string value, out int level)
        {
            // Level will be int.MinValue
            return (int.TryParse(value, out level) && level > int.MinValue);
        }

        internal IList<MsaaFlavorElement> GetChildren(bool filter)
        {
            // Simple children and empty objects give an empty array without asking for the child
            // list.
            var childCount = ChildCount;
            if (childCount <= 0)
                return new MsaaFlavorElement[0];

            // Sized to the reported count; fewer entries may actually be fetched.
            var children = new object[childCount];
            var enumerable = acc as IEnumVARIANT;
            if (enumerable != null)
            {
                try
                {
                    // A boxed int is pinned so that Next can write the fetched count straight into
                    // it; unboxing it afterwards reads that count.
                    object number = 0;
                    var handle = GCHandle.Alloc(number, GCHandleType.Pinned);
                    // Reset makes the enumeration start at the first child, whatever earlier
                    // callers did.
                    enumerable.Reset();
                    enumerable.Next(childCount, children, handle.AddrOfPinnedObject());
                    handle.Free();
                    childCount = (int)number;
                }
                catch (Exception ex)
                {
                    HandleException(ex);
                }
            }
            else
            {
                try
                {
                    int realChildCount;
                    // When this call fails or returns false, childCount keeps the reported value,
                    // and unfilled slots stay null; they are handled as default ids below.
                    if (Msaa.AccessibleChildren(acc, 0, childCount, children, out realChildCount))
                        childCount = realChildCount;
                }
                catch (Exception ex)
                {
                    logger.Warn(() => "Calling AccessibleChildren to get MSAA child elements failed. " + ex);
                }
            }

            var list = new List<MsaaFlavorElement>(childCount);
            for (var i = 0; i < childCount; ++i)
            {
                try
                {
                    var child = children[i];
                    // A missing entry gets child id i+1, since MSAA numbers simple children from
                    // 1.
                    if (child == null)
                        child = i + 1;

                    if (child is int)
                    {
                        // call IAccessible.get_accChild to receive child element
                        object childValue = null;
                        try
                        {
                            // get_accChild returns the child's own object when it has one; a
                            // failure is only logged, and the id is kept.
                            childValue = acc.get_accChild(child);
                        }
                        catch (Exception ex)
                        {
                            logger.Warn(() => "Getting the Msaa child using accChild failed. " + ex);
                        }

                        if (childValue != null)
                            child = childValue;
                    }

                    var childAcc = child as IAccessible;
                    MsaaFlavorElement cEle;
                    if (childAcc != null)
                    {
                        cEle = new MsaaFlavorElement(childAcc, Msaa.ChildIdSelf, bucketInfo);
                    }
                    else
                    {
                        // Without its own object the child is addressed by id through this object;
                        // an entry of any other type makes the cast throw, and the catch below
                        // skips it.
                        cEle = new MsaaFlavorElement(acc, (int)child, bucketInfo);
                    }

                    var result = filter
                                  ? IsFiltered(cEle, this)
                                  : FilterResult.Add;
                    if (result == FilterResult.Add)
                        list.Add(cEle);
                    else if (result == FilterResult.RemoveSingle)
                        list.AddRange(cEle.Children);
                }
                catch (Exception ex)
                {
                    // A failing child is skipped instead of aborting the list, though a COM
                    // failure may mark this parent invalid.
                    HandleException(ex);
                }
            }

            // Outline children arrive flat, so they are regrouped by level, but only in the
            // filtered list.
            return (filter && AccessibleRole == AccessibleRole.Outline)
                ? RearrangeTreeItems(list, null)
                : list;
        }
        
        internal Role GetRole(bool cacheForNextCall)
        {
            // A cached role lasts for one call only: GetRole(true) maps and stores, the next call
            // returns the stored role, and a call with false clears it.
            var value = roleCache ?? MapRole(AccessibleRole);
            roleCache = (cacheForNextCall ? value : null);
            return value;
        }

        /// <summary>
        /// See base implementation.
        /// </summary>
        protected override object[] GetRuntimeTokenValues()
        {
            // The values are queried live on each call and identify the element at runtime.
            return new object[]
            {
                childId, 
                ElementRectangle,
                ChildCount,
                AccessibleRole, 
                Name, 
                Value
            };
        }

        /// <summary>
        /// Keeps only the text before the first null character; "abc\0xyz" becomes "abc". Null
        /// passes through.
        /// </summary>
        private static string FixNullCharacters(string str)
        {
            if (str != null)
            {
                var index = str.IndexOf('\0');
                if (index > -1)
                    str = str.Substring(0, index);
            }
            return str;
        }

        /// <summary>
        /// Maps an exception to the one to throw and reports through valid whether the element
        /// still exists. An invalid COM object, ElementNotAvailable, SelectFailed and, if asked,
        /// plain Fail mean invalid; not implemented, unsupported and cancelled become
        /// NotSupportedException. Everything else is returned unchanged.
        /// </summary>
        private static Exception HandleException(Exception ex, bool setInvalidIfEFail, out bool valid)
        {
            valid = true;
            if (ex is InvalidComObjectException)
            {
                valid = false;
                ex = new RanorexException("Element is not valid.", ex);
            }
            else if (ex is NotImplementedException)
            {
                ex = new NotSupportedException("The operation is not supported.", ex);
            }
            else
            {
                var com = ex as COMException;
                if (com != null)
                {
                    var err = (ErrorCode)com.ErrorCode;
                    // E_FAIL counts as invalid only when the caller asks, because optional
                    // properties may fail that way on live objects.
                    if (err == ErrorCode.ElementNotAvailable ||
                        err == ErrorCode.SelectFailed ||
                        (err == ErrorCode.Fail && setInvalidIfEFail))
                    {
                        valid = false;
                        ex = new RanorexException("Element is not valid.", ex);
                    }
                    else if (err == ErrorCode.NotImplemented ||
                             err == ErrorCode.UnsupportedOperation ||
                             err == ErrorCode.Cancelled)
                    {
                        ex = new NotSupportedException("The operation is not supported.", ex);
                    }
                }
            }

            // Every handled exception, converted or not, is traced before it is returned.
            logger.Trace(() => "HandleException: " + ex);
            return ex;
        }

        /// <summary>
        /// Folds MSAA roles into element roles; several MSAA roles share one role, and any role not
        /// listed becomes Unknown.
        /// </summary>
        private static Role MapRole(AccessibleRole role)
        {
            switch (role)
            {
                case AccessibleRole.PushButton:
                case AccessibleRole.ButtonDropDown:
                case AccessibleRole.ButtonMenu:
                case AccessibleRole.ButtonDropDownGrid:
                case AccessibleRole.SplitButton:
                case AccessibleRole.OutlineButton:
                    return Role.Button;
            
                // Header cells map to Cell as well; IsHeader tells them apart later.
                case AccessibleRole.ColumnHeader:
                case AccessibleRole.RowHeader:
                case AccessibleRole.Cell:
                    return Role.Cell;

				case AccessibleRole.CheckButton:
                    return Role.CheckBox;

                case AccessibleRole.Column:
                    return Role.Column;

                case AccessibleRole.ComboBox:
                    return Role.ComboBox;

                // Generic holder roles, including spin buttons, are treated as plain containers.
                case AccessibleRole.Client:
                case AccessibleRole.Document:
                case AccessibleRole.Pane:
                case AccessibleRole.Grouping:
                case AccessibleRole.PropertyPage:
                case AccessibleRole.SpinButton:
                    return Role.Container;

                case AccessibleRole.MenuPopup:
                    return Role.ContextMenu;

                case AccessibleRole.Clock:
                    return Role.DateTime;
                    
                case AccessibleRole.Default:
                case AccessibleRole.None:
                case AccessibleRole.Sound:
                case AccessibleRole.Cursor:
                case AccessibleRole.Caret:
                case AccessibleRole.Alert:
                    return Role.Unknown;

                case AccessibleRole.Window:
                case AccessibleRole.Application:
                case AccessibleRole.Dialog:
                    return Role.Form;

                case AccessibleRole.Grip:
                    return Role.Grip;

                case AccessibleRole.Indicator:
                case AccessibleRole.Dial:
                    return Role.Indicator;

                case AccessibleRole.Link:
                    return Role.Link;
                
                case AccessibleRole.List:
                case AccessibleRole.DropList:
                    return Role.List;

                case AccessibleRole.ListItem:
                    return Role.ListItem;

                case AccessibleRole.MenuBar:
                    return Role.MenuBar;

                case AccessibleRole.MenuItem:
                    return Role.MenuItem;

                case AccessibleRole.Chart:
                case AccessibleRole.Graphic:
                case AccessibleRole.Diagram:
                case AccessibleRole.Animation:
                case AccessibleRole.Equation:
                    return Role.Picture;
                    
                case AccessibleRole.ProgressBar:
                    return Role.ProgressBar;
                
                case AccessibleRole.RadioButton:
                    return Role.RadioButton;

                case AccessibleRole.Row:
                    return Role.Row;

                case AccessibleRole.ScrollBar:
                    return Role.ScrollBar;
                    
                case AccessibleRole.Border:
                case AccessibleRole.Separator:
                case AccessibleRole.WhiteSpace:
                    return Role.Separator;

                case AccessibleRole.Slider:
                    return Role.Slider;

                case AccessibleRole.StatusBar:
                    return Role.StatusBar;

                case AccessibleRole.Table:
                    return Role.Table;

                case AccessibleRole.PageTab:
                    return Role.TabPage;

                case AccessibleRole.PageTabList:
                    return Role.TabPageList;
                
                case AccessibleRole.HelpBalloon:
                case AccessibleRole.Character:
                case AccessibleRole.StaticText:
                case AccessibleRole.Text:
                case AccessibleRole.HotkeyField:
                case AccessibleRole.IpAddress:
                    return Role.Text;
                
                case AccessibleRole.Outline:
                    return Role.Tree;

                case AccessibleRole.OutlineItem:
                    return Role.TreeItem;

                case AccessibleRole.TitleBar:
                    return Role.TitleBar;

                case AccessibleRole.ToolBar:
                    return Role.ToolBar;

                case AccessibleRole.ToolTip:
                    return Role.ToolTip;

                default:
                    return Role.Unknown;
            }
        }

        /// <summary>
        /// Add keeps the element, RemoveSingle puts its children in its place (or skips to the next
        /// ancestor in Parent), and RemoveTree drops it with everything below it.
        /// </summary>
        private enum FilterResult
        {
            Add,
            RemoveSingle,
            RemoveTree,
        }

        /// <summary>
        /// Returns Add when filtering is off. Otherwise an invisible element that is not offscreen,
        /// focusable, selectable or selected is dropped with its subtree. A window-like element is
        /// removed either singly or with its tree but is never kept itself; only other roles get
        /// Add.
        /// </summary>
        private static FilterResult IsFiltered(MsaaFlavorElement element, MsaaFlavorElement source)
        {
            if (!MsaaFlavor.Instance.FilterEnabled)
                return FilterResult.Add;

            var result = FilterResult.RemoveTree;
            
            var state = element.State;
            if (IsNotInvisible(state) || (state & AccessibleStates.Offscreen) > 0 ||
                (state & AccessibleStates.Focusable) > 0 || (state & AccessibleStates.Selectable) > 0 ||
                (state & AccessibleStates.Selected) > 0)
            {
                var role = element.AccessibleRole;
                // A window is removed singly only when it is not invisible, has a handle and the
                // bucket has no native window sibling for it; otherwise it is dropped with its
                // subtree.
                if (role == AccessibleRole.Window)
                {
                    var nativeHandle = element.WindowHandle;
                    if (IsNotInvisible(state) && nativeHandle != IntPtr.Zero &&
                        !element.bucketInfo.NativeWindowSiblingExists(nativeHandle))
                    {
                        result = FilterResult.RemoveSingle;
                    }
                }
                else if (role == AccessibleRole.Client ||
                         role == AccessibleRole.PropertyPage ||
                         role == AccessibleRole.Application ||
                         role == AccessibleRole.Dialog)
                {
                    // In V2X compatibility mode these container roles are always removed singly.
                    if (MsaaFlavor.Instance.FilterCompatibiltyLevel == MsaaFlavor.CompatibilityLevel.V2X)
                    {
                        result = FilterResult.RemoveSingle;
                    }
                    else
                    {
                        var nativeHandle = element.WindowHandle;
                        if (IsNotInvisible(state) && (nativeHandle == IntPtr.Zero || !element.bucketInfo.NativeWindowSiblingExists(nativeHandle)))
                        {
                            // The container is skipped singly when the source element has no
                            // parent window, and dropped with its tree when it has one; failing
                            // the condition above also drops it with its tree.
                            result = source.parentWindow == null 
                                ? FilterResult.RemoveSingle
                                : FilterResult.RemoveTree;
                        }
                    }
                }
                else
                {
                    result = FilterResult.Add;
                }
            }

            return result;
        }

        /// <summary>
        /// Used by the stricter paths, where an E_FAIL also counts as a vanished element.
        /// </summary>
        Exception HandleException(Exception ex)
        {
            return HandleException(ex, true);
        }

        Exception HandleException(Exception ex, bool setInvalidIfEFail)
        {
            bool validHolder;
            var newEx = HandleException(ex, setInvalidIfEFail, out validHolder);
            // Validity only moves from true to false; once cleared it stays cleared for this
            // instance.
            valid = valid && validHolder;

            return newEx;
        }
    }
}
