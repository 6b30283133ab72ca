/*
 * Adapts Java AWT, Swing, oracle.ewt and oracle.forms components, reached through a
 * JavaObjectWrapper, to the element model. It maps a component's Java class names to a Role, then
 * serves actions, attribute reads and writes, and geometry and state queries by calling Java
 * methods or properties on the wrapped object. MapClassToRole runs from GetElementCapabilities or
 * ForceGeometricSearchAll and sets mappedClazz and the isOra flag. The action and attribute
 * members then branch on those two values and on the element's Role. Requests that no branch
 * handles fall through to the JavaBaseFlavorElement implementation, and the static role table is
 * built once in the type initializer and only read afterwards.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Flavor element wrapping java elements.
    /// </summary>
    public class AwtFlavorElement : JavaBaseFlavorElement
    {
        /// <summary>
        /// Index of this component among its Java parent's children, as given to the constructor.
        /// Visible compares it with a JTabbedPane's selected index when neither the selected tab
        /// nor the selected component matches this element; being readonly, it is fixed for the
        /// element's lifetime.
        /// </summary>
        private readonly int javaChildIndex;
        /// <summary>
        /// Becomes true once MapClassToRole matches a class name starting with oracle.ewt or
        /// oracle.forms, and nothing in this class sets it back to false. Until that method has run
        /// it keeps its default of false, so action and attribute calls take the AWT/Swing
        /// branches.
        /// </summary>
        private bool isOra;

        /// <summary>
        /// Exact, case-sensitive map from fully qualified Java class names, with nested classes
        /// written using $, to roles. The static constructor fills it, and MapClassToRole reads it
        /// so that the first listed class found here decides the role.
        /// </summary>
        private static readonly Dictionary<string, Role> classRoleMap;

        /// <summary>
        /// Perform the specified action on the element.
        /// </summary>
        /// <param name="element">The <see cref="Element"/> on which the action should be performed.</param>
        /// <param name="name">The name of the action to perform.</param>
        /// <param name="args">Additional arguments to the action.</param>
        /// <returns>The result of the action invocation.</returns>
        /// <exception cref="MissingCapabilityException">The element does not have the capability to perform
        /// the specified action or does not support such actions.</exception>
        public override object InvokeAction(Element element, string name, object[] args)
        {
            // An action is chosen first by the isOra family, then by Role, then by action name.
            // Each handled case checks the arguments, calls the Java side and returns null; any
            // other combination drops through to the base implementation at the end.
            if (!isOra)
            {
                if (element.Role == Role.Button)
                {
                    if (name == "press")
                    {
                        // The arguments are checked against an empty type list before the Java
                        // call, so the click happens only after that check has passed.
                        AssertArgumentTypes(new Type[0], args);
                        jow.InvokeMethod("doClick");
                        return null;
                    }
                }
                else if (element.Role == Role.RadioButton)
                {
                    if (name == "select")
                    {
                        AssertArgumentTypes(new Type[0], args);
                        // A Swing radio button is selected by setting its checked property to true
                        // rather than by clicking it.
                        jow.InvokeSetProperty("checked", true);
                        return null;
                    }
                }
                else if (element.Role == Role.MenuItem)
                {
                    if (name == "select")
                    {
                        AssertArgumentTypes(new Type[0], args);
                        // Only the exact mapped class java.awt.MenuItem is driven through
                        // setState. Every other class with the MenuItem role gets the checked
                        // property set instead.
                        if (mappedClazz == "java.awt.MenuItem")
                        {
                            jow.InvokeMethod("setState", true);
                        }
                        else
                        {
                            jow.InvokeSetProperty("checked", true);
                        }
                        return null;
                    }
                }
            }
            else if (isOra)
            {
                if (element.Role == Role.Button)
                {
                    // doClick fails on ora buttons
                    if (name == "press")
                    {
                        AssertArgumentTypes(new Type[0], args);
                        // For this family, pressing calls simulatePush on the Java object instead
                        // of doClick.
                        jow.InvokeMethod("simulatePush");
                        return null;
                    }
                }
                else if (element.Role == Role.RadioButton || element.Role == Role.CheckBox)
                {
                    // Radio buttons and check boxes in this family are both selected with
                    // simulatePush, the same call used to press buttons.
                    if (name == "select")
                    {
                        AssertArgumentTypes(new Type[0], args);
                        jow.InvokeMethod("simulatePush");
                        return null;
                    }
                }
                else if (element.Role == Role.Form)
                {
                    if (name == "activate")
                    {
                        AssertArgumentTypes(new Type[0], args);
                        // Activation is done by setting the setActive property to true, while
                        // close is a plain method call.
                        jow.InvokeSetProperty("setActive", true);
                        return null;
                    }
                    else if (name == "close")
                    {
                        AssertArgumentTypes(new Type[0], args);
                        jow.InvokeMethod("close");
                        return null;
                    }
                }
                else if (element.Role == Role.MenuItem)
                {
                    if (name == "select")
                    {
                        AssertArgumentTypes(new Type[0], args);
                        // Menu items in this family are selected by calling activate, without the
                        // setState/checked split used for AWT and Swing.
                        jow.InvokeMethod("activate");
                        return null;
                    }
                }
            }
            // Reached for any role not handled above, and for unmatched action names within a
            // handled role.
            return base.InvokeAction(element, name, args);
        }

        /// <summary>
        /// Get the value of the specified attribute.
        /// </summary>
        /// <param name="element">The <see cref="Element"/>.</param>
        /// <param name="name">The name of the attribute to get the value for.</param>
        /// <returns>An object that represents the value of the attribute.</returns>
        /// <exception cref="MissingCapabilityException">The element does not have the capability to handle the specified
        /// attribute.</exception>
        public override object GetAttributeValue(Element element, string name)
        {
            // The non-isOra block and the isOra block are separate if statements, not an if/else.
            // A case that does not return inside them continues to the shared javaelement handling
            // and finally to the base.
            if (!isOra)
            {
                if (element.Role == Role.Button)
                {
                    if (name == "pressed")
                    {
                        // The pressed state is read directly from the pressed property and
                        // returned as the boxed Java result.
                        return jow.InvokeGetProperty("pressed");
                    }
                    else if (name == "text")
                    {
                        // AWT buttons expose their caption through getLabel, and every other class
                        // with the Button role is read through getText.
                        if (mappedClazz == "java.awt.Button")
                        {
                            return jow.InvokeGetStringProperty("getLabel");
                        }
                        else
                        {
                            return jow.InvokeGetStringProperty("getText");
                        }
                    }
                }
                else if (element.Role == Role.CheckBox)
                {
                    if (name == "text")
                    {
                        // java.awt.Checkbox uses the label/state pair, while other check box
                        // classes use getText and the checked property.
                        if (mappedClazz == "java.awt.Checkbox")
                        {
                            return jow.InvokeGetStringProperty("getLabel");
                        }
                        else
                        {
                            return jow.InvokeGetStringProperty("getText");
                        }
                    }
                    else if (name == "checked")
                    {
                        if (mappedClazz == "java.awt.Checkbox")
                        {
                            return jow.InvokeGetProperty("getState");
                        }
                        else
                        {
                            return jow.InvokeGetProperty("checked");
                        }
                    }
                    else if (name == "checkstate")
                    {
                        // Reads the same boolean as checked and turns it into a Windows Forms
                        // CheckState, so only Checked or Unchecked can result; for example, a
                        // state of true gives CheckState.Checked. The cast to bool throws if the
                        // property returns null or a non-boolean.
                        return ((bool)(mappedClazz == "java.awt.Checkbox" ? jow.InvokeGetProperty("getState") : jow.InvokeGetProperty("checked"))) ? CheckState.Checked : CheckState.Unchecked;
                    }
                }
                else if (element.Role == Role.ComboBox)
                {
                    if (name == "dropdownvisible")
                    {
                        // Whether the drop-down is open comes from isPopupVisible and is returned
                        // unconverted.
                        return jow.InvokeGetProperty("isPopupVisible");
                    }
                    else if (name == "selecteditemindex")
                    {
                        return jow.InvokeGetProperty("getSelectedIndex");
                    }
                    else if (name == "selecteditemtext")
                    {
                        return jow.InvokeGetStringProperty("getSelectedItem");
                    }
                    else if (name == "text")
                    {
                        // java.awt.Choice reports its text as the selected item, and other combo
                        // boxes are read through the combobox property.
                        if (mappedClazz == "java.awt.Choice")
                        {
                            return jow.InvokeGetStringProperty("getSelectedItem");
                        }
                        else
                        {
                            return jow.InvokeGetStringProperty("combobox");
                        }
                    }
                }
                else if (element.Role == Role.Container)
                {
                    if (name == "caption")
                    {
                        // Applets report clazzes[0], the first class name in the element's class
                        // list, as their caption instead of a text property.
                        if (mappedClazz == "java.applet.Applet" || mappedClazz == "javax.swing.JApplet")
                        {
                            return clazzes[0];
                        }
                        return jow.InvokeGetStringProperty("getText");
                    }
                    if (name == "containertype")
                    {
                        // containertype is answered with null here rather than passed to the base.
                        return null;
                    }
                }
                else if (element.Role == Role.List)
                {
                    if (name == "selecteditemindex")
                    {
                        // The selected index is returned as the Java side delivers it, without
                        // conversion.
                        return jow.InvokeGetProperty("getSelectedIndex");
                    }
                    else if (name == "selecteditemtext")
                    {
                        // java.awt.List uses getSelectedItem, while other list classes use
                        // getSelectedValue.
                        if (mappedClazz == "java.awt.List")
                        {
                            return jow.InvokeGetStringProperty("getSelectedItem");
                        }
                        else
                        {
                            return jow.InvokeGetStringProperty("getSelectedValue");
                        }
                    }
                }
                else if (element.Role == Role.ProgressBar)
                {
                    if (name == "value")
                    {
                        // The Java value is unboxed as int and widened to double, so a value of 42
                        // comes back as 42.0. A null or non-int result throws
                        // InvalidCastException, which is not caught here.
                        return (double)(int)jow.InvokeGetProperty("getValue");
                    }
                    else if (name == "minvalue")
                    {
                        return (double)(int)jow.InvokeGetProperty("getMinimum");
                    }
                    else if (name == "maxvalue")
                    {
                        return (double)(int)jow.InvokeGetProperty("getMaximum");
                    }
                }
                else if (element.Role == Role.RadioButton)
                {
                    if (name == "text")
                    {
                        return jow.InvokeGetStringProperty("getText");
                    }
                    else if (name == "checked")
                    {
                        return jow.InvokeGetProperty("checked");
                    }
                }
                else if (element.Role == Role.ScrollBar)
                {
                    if (name == "value")
                    {
                        return (double)(int)jow.InvokeGetProperty("getValue");
                    }
                    else if (name == "minvalue")
                    {
                        return (double)(int)jow.InvokeGetProperty("getMinimum");
                    }
                    else if (name == "maxvalue")
                    {
                        return (double)(int)jow.InvokeGetProperty("getMaximum");
                    }
                    else if (name == "pagesize")
                    {
                        // The page size is the block increment, converted through int to double
                        // like the other range values.
                        return (double)(int)jow.InvokeGetProperty("getBlockIncrement");
                    }
                    else if (name == "style")
                    {
                        // The orientation is compared as text: "0" maps to Horizontal, "1" to
                        // Vertical and any other value to Custom. Calling ToString on a null
                        // result throws NullReferenceException.
                        string orientation = jow.InvokeGetProperty("getOrientation").ToString();
                        if (orientation == "0")
                        {
                            return Role.ScrollBarStyle.Horizontal;
                        }
                        else if (orientation == "1")
                        {
                            return Role.ScrollBarStyle.Vertical;
                        }
                        else
                        {
                            return Role.ScrollBarStyle.Custom;
                        }
                    }
                }
                else if (element.Role == Role.Slider)
                {
                    if (name == "value")
                    {
                        // Slider values follow the same int-to-double conversion as scroll bars
                        // and progress bars.
                        return (double)(int)jow.InvokeGetProperty("getValue");
                    }
                    else if (name == "minvalue")
                    {
                        return (double)(int)jow.InvokeGetProperty("getMinimum");
                    }
                    else if (name == "maxvalue")
                    {
                        return (double)(int)jow.InvokeGetProperty("getMaximum");
                    }
                }
                else if (element.Role == Role.TabPage)
                {
                    if (name == "title")
                    {
                        // For tab pages, title and selected are answered with null here instead of
                        // being passed to the base.
                        return null;
                    }
                    else if (name == "selected")
                    {
                        return null;
                    }
                }
                else if (element.Role == Role.Text)
                {
                    if (name == "caption")
                    {
                        // Only the two label classes report a caption, and every other Text
                        // element returns null for caption.
                        if (mappedClazz == "javax.swing.JLabel" || mappedClazz == "java.awt.Label")
                        {
                            return jow.InvokeGetStringProperty("getText");
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else if (name == "text")
                    {
                        // A JSpinner's text is its current value read as a string. Every other
                        // text class returns getText, so this branch never reaches the base.
                        if (mappedClazz == "javax.swing.JSpinner")
                        {
                            return jow.InvokeGetStringProperty("getValue");
                        }
                        return jow.InvokeGetStringProperty("getText");
                    }
                    else if (name == "selectionstart")
                    {
                        // A null start becomes 0 instead of failing the int cast.
                        object obj = jow.InvokeGetProperty("getSelectionStart");
                        if (obj != null)
                        {
                            return (int)obj;
                        }
                        return 0;
                    }
                    else if (name == "selectionlength")
                    {
                        // The length is end minus start; for example, start 3 and end 8 give 5. If
                        // either value is null the result is 0.
                        object start = jow.InvokeGetProperty("getSelectionStart");
                        object end = jow.InvokeGetProperty("getSelectionEnd");
                        if (start != null && end != null)
                        {
                            return ((int)end) - ((int)start);
                        }
                        return 0;
                    }
                    else if (name == "selectiontext")
                    {
                        return jow.InvokeGetStringProperty("getSelectedText");
                    }
                }
                else if (element.Role == Role.ToolTip)
                {
                    if (name == "text")
                    {
                        // Tool tip text comes from getTipText.
                        return jow.InvokeGetStringProperty("getTipText");
                    }
                }
                else if (element.Role == Role.MenuItem)
                {
                    if (name == "text")
                    {
                        // As with actions, java.awt.MenuItem uses getLabel and getState, and every
                        // other menu item class uses getText and the checked property.
                        if (mappedClazz == "java.awt.MenuItem")
                        {
                            return jow.InvokeGetStringProperty("getLabel");
                        }
                        else
                        {
                            return jow.InvokeGetStringProperty("getText");
                        }
                    }

                    if (name == "checked")
                    {
                        if (mappedClazz == "java.awt.MenuItem")
                        {
                            return jow.InvokeGetProperty("getState");
                        }
                        else
                        {
                            return jow.InvokeGetProperty("checked");
                        }
                    }
                }
            }
            // This block runs only when isOra is true, so it never applies together with the block
            // above for one call.
            if (isOra)
            {
                if (element.Role == Role.Button)
                {
                    if (name == "pressed")
                    {
                        // A button counts as pressed while isArmed reports true.
                        return jow.InvokeGetProperty("isArmed");
                    }
                    else if (name == "text")
                    {
                        // The button inside an LWDataSourceChoice is recognised by ObjectClazz
                        // rather than by mappedClazz and is given the fixed text "dropdown".
                        if (ObjectClazz == "oracle.ewt.lwAWT.LWDataSourceChoice$ChoiceButton")
                        {
                            return "dropdown";
                        }
                        return jow.InvokeGetStringProperty("getLabel");
                    }
                }
                else if (element.Role == Role.CheckBox)
                {
                    if (name == "text")
                    {
                        return jow.InvokeGetStringProperty("getLabel");
                    }
                    else if (name == "checked")
                    {
                        return jow.InvokeGetProperty("getState");
                    }
                    else if (name == "checkstate")
                    {
                        // The cast to bool throws on a null state, unlike the menu item case
                        // further down.
                        return ((bool)jow.InvokeGetProperty("getState")) ? CheckState.Checked : CheckState.Unchecked;
                    }
                }
                else if (element.Role == Role.ComboBox)
                {
                    if (name == "dropdownvisible")
                    {
                        // This family reports drop-down visibility through isDropDownVisible
                        // instead of isPopupVisible.
                        return jow.InvokeGetProperty("isDropDownVisible");
                    }
                    else if (name == "selecteditemindex")
                    {
                        return jow.InvokeGetProperty("getSelectedIndex");
                    }
                    else if (name == "selecteditemtext")
                    {
                        return jow.InvokeGetStringProperty("getSelectedItem");
                    }
                    else if (name == "text")
                    {
                        // Both the text and the selected item text of a combo box in this family
                        // come from getSelectedItem.
                        return jow.InvokeGetStringProperty("getSelectedItem");
                    }
                }
                else if (element.Role == Role.Container)
                {
                    if (name == "caption")
                    {
                        // AlertPane captions come from getMessage and ExtendedFrame captions from
                        // getTitle; other containers return null.
                        if (mappedClazz == "oracle.ewt.alert.AlertPane")
                        {
                            return jow.InvokeGetStringProperty("getMessage");
                        }
                        else if (mappedClazz == "oracle.forms.ui.ExtendedFrame")
                        {
                            return jow.InvokeGetStringProperty("getTitle");
                        }
                        return null;
                    }
                    if (name == "containertype")
                    {
                        return null;
                    }
                }
                else if (element.Role == Role.Form)
                {
                    if (name == "title")
                    {
                        return jow.InvokeGetStringProperty("getTitle");
                    }
                    else if (name == "state")
                    {
                        // Minimized is tested before maximized, so a window reporting both yields
                        // FormWindowState.Minimized. A null or non-boolean property makes the cast
                        // throw.
                        if ((bool)jow.GetProperty("isMinimized"))
                        {
                            return FormWindowState.Minimized;
                        }
                        else if ((bool)jow.GetProperty("isMaximized"))
                        {
                            return FormWindowState.Maximized;
                        }
                        else
                        {
                            return FormWindowState.Normal;
                        }
                    }
                    else if (name == "isActive")
                    {
                        // The active flag is unboxed to bool, so a missing value throws instead of
                        // defaulting.
                        return (bool)jow.GetProperty("isActive");
                    }
                }
                else if (element.Role == Role.List)
                {
                    if (name == "selecteditemindex")
                    {
                        return jow.InvokeGetProperty("getSelectedIndex");
                    }
                    else if (name == "selecteditemtext")
                    {
                        // The list branch is the same as in the AWT/Swing block, keyed on the
                        // exact mapped class.
                        if (mappedClazz == "java.awt.List")
                        {
                            return jow.InvokeGetStringProperty("getSelectedItem");
                        }
                        else
                        {
                            return jow.InvokeGetStringProperty("getSelectedValue");
                        }
                    }
                }
                else if (element.Role == Role.MenuItem)
                {
                    if (name == "text")
                    {
                        return jow.InvokeGetStringProperty("getLabel");
                    }

                    if (name == "checked")
                    {
                        // A null getState result is treated as false, so an item without state
                        // reports unchecked instead of throwing.
                        return (bool)(jow.InvokeGetProperty("getState") ?? false);
                    }
                }
                else if (element.Role == Role.ProgressBar)
                {
                    if (name == "value")
                    {
                        return (double)(int)jow.InvokeGetProperty("getValue");
                    }
                    else if (name == "minvalue")
                    {
                        return (double)(int)jow.InvokeGetProperty("getMinimum");
                    }
                    else if (name == "maxvalue")
                    {
                        return (double)(int)jow.InvokeGetProperty("getMaximum");
                    }
                }
                else if (element.Role == Role.RadioButton)
                {
                    if (name == "text")
                    {
                        // Radio buttons in this family use the check box style getLabel and
                        // getState calls.
                        return jow.InvokeGetStringProperty("getLabel");
                    }
                    else if (name == "checked")
                    {
                        return jow.InvokeGetProperty("getState");
                    }
                }
                else if (element.Role == Role.ScrollBar)
                {
                    if (name == "value")
                    {
                        return (double)(int)jow.InvokeGetProperty("getValue");
                    }
                    else if (name == "minvalue")
                    {
                        return (double)(int)jow.InvokeGetProperty("getMinimum");
                    }
                    else if (name == "maxvalue")
                    {
                        return (double)(int)jow.InvokeGetProperty("getMaximum");
                    }
                    else if (name == "pagesize")
                    {
                        return (double)(int)jow.InvokeGetProperty("getBlockIncrement");
                    }
                    else if (name == "style")
                    {
                        // The orientation mapping matches the AWT/Swing scroll bar case.
                        string orientation = jow.InvokeGetProperty("getOrientation").ToString();
                        if (orientation == "0")
                        {
                            return Role.ScrollBarStyle.Horizontal;
                        }
                        else if (orientation == "1")
                        {
                            return Role.ScrollBarStyle.Vertical;
                        }
                        else
                        {
                            return Role.ScrollBarStyle.Custom;
                        }
                    }
                }
                else if (element.Role == Role.Slider)
                {
                    if (name == "value")
                    {
                        return (double)(int)jow.InvokeGetProperty("getValue");
                    }
                    else if (name == "minvalue")
                    {
                        return (double)(int)jow.InvokeGetProperty("getMinimum");
                    }
                    else if (name == "maxvalue")
                    {
                        return (double)(int)jow.InvokeGetProperty("getMaximum");
                    }
                }
                else if (element.Role == Role.TabPage)
                {
                    if (name == "title")
                    {
                        return null;
                    }
                    else if (name == "selected")
                    {
                        return null;
                    }
                }
                else if (element.Role == Role.Text)
                {
                    if (name == "caption")
                    {
                        // An LWTextField counts as a caption-bearing label only while it is not
                        // editable, whereas multi-line labels and LWLabel always do. For any other
                        // class, caption is null.
                        if (mappedClazz == "oracle.ewt.multiLineLabel.MultiLineLabel" || mappedClazz == "oracle.ewt.lwAWT.LWLabel" || (mappedClazz == "oracle.ewt.lwAWT.lwText.LWTextField" && !((bool)jow.InvokeGetProperty("isEditable"))))
                        {
                            return jow.InvokeGetStringProperty("getText");
                        }
                        else
                        {
                            return null;
                        }
                    }
                    else if (name == "text")
                    {
                        // Text is returned only for editable LWTextFields and for LWTextAreas.
                        // Otherwise this branch does not return, so the request continues to the
                        // javaelement block and then to the base.
                        if ((mappedClazz == "oracle.ewt.lwAWT.lwText.LWTextField" && ((bool)jow.InvokeGetProperty("isEditable"))) || mappedClazz == "oracle.ewt.lwAWT.lwText.LWTextArea")
                        {
                            return jow.InvokeGetStringProperty("getText");
                        }
                    }
                    else if (name == "selectionstart")
                    {
                        object obj = jow.InvokeGetProperty("getSelectionStart");
                        if (obj != null)
                        {
                            return (int)obj;
                        }
                        return 0;
                    }
                    else if (name == "selectionlength")
                    {
                        object start = jow.InvokeGetProperty("getSelectionStart");
                        object end = jow.InvokeGetProperty("getSelectionEnd");
                        if (start != null && end != null)
                        {
                            return ((int)end) - ((int)start);
                        }
                        return 0;
                    }
                    else if (name == "selectiontext")
                    {
                        return jow.InvokeGetStringProperty("getSelectedText");
                    }
                }
                else if (element.Role == Role.TitleBar)
                {
                    if (name == "text")
                    {
                        // The title bar's text is the title of the window object returned by
                        // getLWWindow, or null when no window object comes back.
                        var obj = jow.GetObjectProperty("getLWWindow");
                        if (obj != null)
                        {
                            return obj.InvokeGetStringProperty("getTitle");
                        }
                        return null;
                    }
                }
            }
            // Applies to every element whose capabilities include javaelement, which
            // GetElementCapabilities always assigns. It runs after the role-specific branches, so
            // those take precedence for shared attribute names.
            if (element.HasCapability("javaelement"))
            {
                if (name == "name")
                {
                    if (mappedClazz == "java.applet.Applet" || mappedClazz == "javax.swing.JApplet")
                    {
                        // Applets have no name attribute here.
                        return null;
                    }
                    string value;
                    if (isOra && mappedClazz == "oracle.ewt.lwAWT.lwMenu.LWMenuItem")
                    {
                        // hide internal action commands

                        string actionCommand = jow.InvokeGetStringProperty("getActionCommand");
                        // The action command is used as the name only when it exists and differs
                        // from the label. For example, label Save with command Save falls through
                        // to the name property, while command FILE_SAVE is returned.
                        string label = jow.InvokeGetStringProperty("getLabel");
                        if (actionCommand != null && actionCommand != label)
                        {
                            return actionCommand;
                        }
                    }

                    // For all other elements, the name property is the first choice.
                    value = jow.InvokeGetStringProperty("name");

                    // hide internal names
                    if (value != null)
                    {
                        // When an isOra element's name is its short type name followed by a
                        // remainder that allDigits matches, null is returned. Otherwise the name
                        // is returned unchanged, including for elements outside this family.
                        if (isOra && value.StartsWith(GetShortTypeName()))
                        {
                            string postFix = value.Substring(GetShortTypeName().Length);
                            if (allDigits.IsMatch(postFix))
                            {
                                return null;
                            }
                        }

                        return value;
                    }

                    // Without a name property, membername is tried next.
                    value = jow.InvokeGetStringProperty("membername");

                    // The label fallback applies only when membername is null and the role is
                    // ContextMenu.
                    if (value == null && element.Role == Role.ContextMenu)
                    {
                        // AWT ContextMenu elements don't have a 'membername' property
                        return jow.InvokeGetStringProperty("getLabel");
                    }

                    // This may be null when neither property exists.
                    return value;
                }
                else if (name == "accessiblename")
                {
                    // The accessible name and description are read from accname and accdesc, with
                    // no role or family check.
                    return jow.InvokeGetStringProperty("accname");
                }
                else if (name == "accessibledescription")
                {
                    return jow.InvokeGetStringProperty("accdesc");
                }
            }
            // Reached for any attribute not answered above.
            return base.GetAttributeValue(element, name);
        }

        /// <summary>
        /// Set the value of a specific attribute.
        /// </summary>
        /// <param name="element">The <see cref="Element"/>.</param>
        /// <param name="name">The name of the attribute to set the value for.</param>
        /// <param name="value">The value to set.</param>
        /// <exception cref="MissingCapabilityException">The element does not have the capability to handle the specified
        /// attribute.</exception>
        public override void SetAttributeValue(Element element, string name, object value)
        {
            // Here the two families form an if/else. Each handled case checks the value's type
            // with AssertArgumentType before calling Java, then returns without calling the base.
            if (!isOra)
            {
                if (element.Role == Role.CheckBox)
                {
                    if (name == "checked")
                    {
                        AssertArgumentType(typeof(bool), value);
                        // java.awt.Checkbox uses setState and other check boxes use the checked
                        // property; the boxed value is passed on unchanged.
                        if (mappedClazz == "java.awt.Checkbox")
                        {
                            jow.InvokeMethod("setState", value);
                        }
                        else
                        {
                            jow.InvokeSetProperty("checked", value);
                        }
                        return;
                    }
                }
                else if (element.Role == Role.ComboBox)
                {
                    if (name == "selecteditemindex")
                    {
                        AssertArgumentType(typeof(int), value);
                        // The index is passed on as the boxed int already type-checked above.
                        jow.InvokeMethod("setSelectedIndex", value);
                        return;
                    }
                    else if (name == "selecteditemtext")
                    {
                        AssertArgumentType(typeof(string), value);
                        return;
                    }
                    else if (name == "text")
                    {
                        AssertArgumentType(typeof(string), value);
                        // Combo box text is written through the same combobox property that
                        // GetAttributeValue reads.
                        jow.InvokeSetProperty("combobox", value);
                        return;
                    }
                    else if (name == "dropdownvisible")
                    {
                        AssertArgumentType(typeof(bool), value);
                        // Opening or closing the drop-down goes through setPopupVisible with the
                        // boxed bool.
                        jow.InvokeMethod("setPopupVisible", value);
                        return;
                    }
                }
                else if (element.Role == Role.Text)
                {
                    if (name == "text")
                    {
                        AssertArgumentType(typeof(string), value);
                        if (mappedClazz == "javax.swing.JSpinner")
                        {
                            // A JSpinner's text is parsed with Double.Parse under the current
                            // culture and truncated toward zero before setValue, so "42.7" becomes
                            // 42. Text that does not parse throws FormatException.
                            jow.InvokeMethod("setValue", (int)Double.Parse((string)value));
                        }
                        else
                        {
                            jow.InvokeMethod("setText", value);
                        }
                        return;
                    }
                }
                else if (element.Role == Role.Slider)
                {
                    if (name == "value")
                    {
                        AssertArgumentType(typeof(double), value);
                        // The double is truncated toward zero, so 3.9 sets 3 and -3.9 sets -3.
                        jow.InvokeMethod("setValue", (int)(double)value);
                        return;
                    }
                }
            }
            else if (isOra)
            {
                if (element.Role == Role.CheckBox)
                {
                    if (name == "checked")
                    {
                        AssertArgumentType(typeof(bool), value);
                        // In this family both check boxes and radio buttons are set through
                        // setState.
                        jow.InvokeMethod("setState", value);
                        return;
                    }
                }
                else if (element.Role == Role.ComboBox)
                {
                    if (name == "selecteditemindex")
                    {
                        AssertArgumentType(typeof(int), value);
                        jow.InvokeMethod("setSelectedIndex", value);
                        return;
                    }
                    else if (name == "selecteditemtext")
                    {
                        AssertArgumentType(typeof(string), value);
                        // Selection by text passes the string to the component's select method.
                        jow.InvokeMethod("select", value);
                        return;
                    }
                    else if (name == "dropdownvisible")
                    {
                        AssertArgumentType(typeof(bool), value);
                        // This family opens and closes the drop-down with setDropDownVisible.
                        jow.InvokeMethod("setDropDownVisible", value);
                        return;
                    }
                }
                else if (element.Role == Role.Text)
                {
                    if (name == "text")
                    {
                        AssertArgumentType(typeof(string), value);
                        // Only LWTextField and LWTextArea receive setText. For other text classes
                        // the value is type-checked and the call returns without any change and
                        // without reaching the base.
                        if (mappedClazz == "oracle.ewt.lwAWT.lwText.LWTextField" || mappedClazz == "oracle.ewt.lwAWT.lwText.LWTextArea")
                        {
                            jow.InvokeMethod("setText", value);
                        }
                        return;
                    }
                }
                else if (element.Role == Role.ScrollBar)
                {
                    if (name == "value")
                    {
                        AssertArgumentType(typeof(double), value);
                        // The scroll value is truncated toward zero, as for sliders in the other
                        // family.
                        jow.InvokeMethod("setValue", (int)(double)value);
                        return;
                    }
                }
                else if (element.Role == Role.RadioButton)
                {
                    if (name == "checked")
                    {
                        AssertArgumentType(typeof(bool), value);

                        // workaround for checkboxes
                        jow.InvokeMethod("setState", value);
                        return;
                    }
                }
            }
            // Reached for any attribute not handled above.
            base.SetAttributeValue(element, name, value);
        }

        /// <summary>
        /// The element's bounding rectangle.
        /// </summary>
        public override System.Drawing.Rectangle ElementRectangle
        {
            get
            {
                try
                {
                    // The rect special property is read as four boxed ints in x, y, width, height
                    // order.
                    object[] res = jow.InvokeGetSpecialProperty("rect");
                    int x = (int)res[0];
                    int y = (int)res[1];
                    int width = (int)res[2];
                    int height = (int)res[3];
                    return new Rectangle(x, y, width, height);
                }
                catch (Exception)
                {
                    // Any failure, including a short array or a non-int entry, yields
                    // Rectangle.Empty instead of throwing.
                    return Rectangle.Empty;
                }
            }
        }

        /// <summary>
        /// Whether the element is enabled.
        /// </summary>
        public override bool Enabled
        {
            get
            {
                try
                {
                    // The flag is the first entry of the special property result.
                    return (bool)jow.InvokeGetSpecialProperty("enabled")[0];
                }
                catch (Exception)
                {
                    // Failure is reported as enabled, unlike HasFocus, Valid and Visible, which
                    // fall back to false.
                    return true;
                }
            }
        }

        /// <summary>
        /// Whether the element has the focus.
        /// </summary>
        public override bool HasFocus
        {
            get
            {
                try
                {
                    return (bool)jow.InvokeGetSpecialProperty("hasfocus")[0];
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Whether the element pointer is valid.
        /// </summary>
        public override bool Valid
        {
            get
            {
                try
                {
                    // An element whose validity cannot be read is treated as invalid.
                    return (bool)jow.InvokeGetSpecialProperty("valid")[0];
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Whether the element is visible.
        /// </summary>
        public override bool Visible
        {
            get
            {
                try
                {
                    // The reported Java visibility is the starting point, and it is only narrowed
                    // further when true.
                    bool visible = (bool)jow.InvokeGetSpecialProperty("visible")[0];
                    if (visible)
                    {
                        // For isOra elements, a zero width or height counts as hidden even when
                        // Java reports visible. An empty rectangle from a failed ElementRectangle
                        // read also gives false.
                        if (isOra)
                        {
                            Rectangle rect = this.ElementRectangle;
                            if (rect.Width == 0 || rect.Height == 0)
                            {
                                return false;
                            }
                        }
                        // Inside a JTabbedPane only the selected tab counts as visible. It is
                        // matched first against getSelectedTab, then against getSelectedComponent,
                        // and finally by index.
                        AwtFlavorElement container = containerFlavorElement as AwtFlavorElement;
                        if (container != null && container.mappedClazz == "javax.swing.JTabbedPane")
                        {
                            JavaObjectWrapper selectedTab = (JavaObjectWrapper)container.jow.InvokeGetProperty("getSelectedTab");
                            if (selectedTab != null && selectedTab.Equals(jow))
                            {
                                // workaround for Java versions > 6.0
                                return true;
                            }
                            // When a selected component exists, its equality with this element's
                            // wrapper decides visibility.
                            JavaObjectWrapper selectedComponent = (JavaObjectWrapper)container.jow.InvokeGetProperty("getSelectedComponent");
                            if (selectedComponent != null)
                            {
                                return selectedComponent.Equals(jow);
                            }
                            // As a last resort, the selected index is compared with this element's
                            // child index; for example, index 2 with javaChildIndex 2 gives true.
                            // A null index makes the unboxing throw, and the catch then returns
                            // false.
                            return (int)container.jow.InvokeGetProperty("getSelectedIndex") == this.javaChildIndex;
                        }
                    }
                    // Elements outside a tabbed pane, and any element Java reports as hidden,
                    // return the reported flag.
                    return visible;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Whether geometric search should always be used.
        /// </summary>
        public override bool ForceGeometricSearchAll
        {
            get
            {
                // Each read reruns MapClassToRole, which rewrites mappedClazz and may set isOra,
                // so reading this property also prepares the state the other members use. Only
                // elements mapped to the Tree role return true.
                return MapClassToRole(clazzes, out mappedClazz) == Role.Tree;
            }
        }

        internal Rectangle ClippedRectangle
        {
            get
            {
                try
                {
                    // This reads the clippedrect special property and builds a rectangle the same
                    // way ElementRectangle does, with Rectangle.Empty on any failure.
                    object[] res = jow.InvokeGetSpecialProperty("clippedrect");
                    return new Rectangle((int)res[0], (int)res[1], (int)res[2], (int)res[3]);
                }
                catch (Exception)
                {
                    return Rectangle.Empty;
                }
            }
        }

        internal bool IsOraScrollContainer
        {
            get
            {
                // EnsureVisible uses this to find the nearest ancestor that can be scrolled for
                // isOra elements.
                return mappedClazz == "oracle.ewt.scrolling.scrollBox.ScrollBox";
            }
        }

        /// <summary>
        /// Get the flavor-specific capabilities and roles for the element.
        /// </summary>
        /// <param name="parent">The <see cref="Element"/> of which this <see cref="FlavorElement"/> is a part of.</param>
        /// <param name="role">The element's broad role.</param>
        /// <param name="capabilities">All flavor-specific capability strings.</param>
        /// <param name="preferredCap">Preferred capability, or null if not applicable.</param>
        public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
        {
            // Sets mappedClazz and possibly isOra, which the action and attribute members rely on
            // later.
            role = MapClassToRole(clazzes, out mappedClazz);
            // An LWCheckbox that belongs to a checkbox group is reported as a radio button;
            // without a group it stays a check box.
            if (isOra && mappedClazz == "oracle.ewt.lwAWT.LWCheckbox")
            {
                var groupProperty = jow.InvokeGetProperty("getCheckboxGroup");
                role = groupProperty != null ? Role.RadioButton : Role.CheckBox;
            }

            // Applets get the extra javaapplet capability and prefer it. All other elements get
            // only javaelement and no preferred capability.
            if (mappedClazz == "java.applet.Applet" || mappedClazz == "javax.swing.JApplet")
            {
                capabilities = new string[] { "javaelement", "javaapplet" };
                preferredCap = "javaapplet";
            }
            else
            {
                capabilities = new string[] { "javaelement" };
                preferredCap = null;
            }
        }

        /// <summary>
        /// Ensure that the element is visible.
        /// </summary>
        /// <returns>true if the element is visible or has been scrolled into view,
        /// false otherwise.</returns>
        public override bool EnsureVisible()
        {
            try
            {
                if (mappedClazz == "java.applet.Applet" || mappedClazz == "javax.swing.JApplet")
                {
                    // For applets, the root container is asked to become visible instead.
                    return rootContainerFlavorElement.EnsureVisible();
                }

                if (!isOra)
                {
                    // For AWT/Swing, scrolling is left to the Java side through the ensurevisible
                    // special call.
                    jow.InvokeSpecial("ensurevisible");
                }
                else if (isOra)
                {
                    // The walk goes up through container elements of this type until one is an
                    // oracle.ewt ScrollBox. A container of another type ends the walk with null.
                    AwtFlavorElement curContainer = containerFlavorElement as AwtFlavorElement;
                    while (curContainer != null)
                    {
                        if (curContainer.IsOraScrollContainer)
                        {
                            break;
                        }
                        curContainer = curContainer.ContainerFlavorElement as AwtFlavorElement;
                    }
                    // With no scroll container above, nothing is scrolled and true is returned.
                    if (curContainer != null)
                    {
                        // The X and Y of getInnerBounds shift the container's position, and its
                        // width and height replace the container's size. For example, a container
                        // at (100,200) with inner bounds (2,3,50,40) gives a viewport of
                        // (102,203,50,40).
                        Rectangle borders = (Rectangle)curContainer.JavaObject.InvokeGetProperty("getInnerBounds");
                        Rectangle containerRect = curContainer.ElementRectangle;
                        containerRect.X += borders.X;
                        containerRect.Y += borders.Y;
                        containerRect.Width = borders.Width;
                        containerRect.Height = borders.Height;
                        Rectangle elementRect = this.ElementRectangle;
                        Point offset = Geometry.CalculateEnsureVisibleScrollPixels(containerRect, elementRect);
                        // An empty offset means the element already lies within the viewport.
                        if (offset.IsEmpty)
                        {
                            return true;
                        }
                        Point pos = (Point)curContainer.JavaObject.InvokeGetProperty("getScrollPosition");
                        // The offset is added to the current scroll position and clamped at 0, so
                        // a position of 10 with an offset of -25 becomes 0 and the requested
                        // position is never negative.
                        pos.X = Math.Max(0, pos.X + offset.X);
                        pos.Y = Math.Max(0, pos.Y + offset.Y);
                        curContainer.JavaObject.InvokeMethod("setScrollPosition", pos);
                    }
                }
                return true;
            }
            catch (Exception)
            {
                // Any exception from the Java calls or casts returns false instead of propagating.
                return false;
            }
        }

        /// <summary>
        /// Focus the element.
        /// </summary>
        public override void Focus()
        {
            try
            {
                // Focus failures are ignored, so callers get no signal that focusing did not
                // happen.
                jow.InvokeSpecial("focus");
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Get the lineage of descendant <see cref="FlavorElement"/>s of this <see cref="FlavorElement"/> located at the specified <see cref="Point"/>.
        /// The last element in the returned lineage is the bottom-most child in the z-order, whereas the first element
        /// is the top-most child.
        /// </summary>
        /// <param name="screenLocation">The screen coordinates to get the descendants at.</param>
        /// <param name="refineMode">Defines how to refine the result of geometric search above this <see cref="FlavorElement"/>.</param>
        /// <returns>A linked list of <see cref="FlavorElement"/>s ordered from bottom-most to top-most child.</returns>
        public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out Ranorex.Core.FindRefineMode refineMode)
        {
            // Reports no descendants at the point and sets the refine mode to SearchAll.
            refineMode = Ranorex.Core.FindRefineMode.SearchAll;
            return new LinkedList<FlavorElement>();
        }

        internal AwtFlavorElement(JavaObjectWrapper jow, FlavorElement containerFlavorElement, FlavorElement rootContainerFlavorElement, int javaChildIndex)
            : base(jow, containerFlavorElement, rootContainerFlavorElement)
        {
            // The child index is kept only for the tabbed-pane fallback in Visible.
            this.javaChildIndex = javaChildIndex;
        }

        /// <summary>
        /// Map the specified class name(s) to a corresponding role.<br/>
        /// The first class names takes precedence. If none of the classes has an entry in the mapping,
        /// then the role of the first class is used.
        /// </summary>
        /// <param name="clazzes">A list of class names.</param>
        /// <param name="mappedClazz">The mapped class name corresponding to the mapped role.</param>
        /// <returns>The mapped role for the class names.</returns>
        protected Role MapClassToRole(string[] clazzes, out string mappedClazz)
        {
            // Class names are tried in the given order and the first one present in the table
            // wins. For example, a list starting with an unmapped subclass followed by
            // javax.swing.JButton gives the Button role, and mappedClazz becomes
            // javax.swing.JButton.
            foreach (string clazz in clazzes)
            {
                Role role;
                if (classRoleMap.TryGetValue(clazz, out role))
                {
                    mappedClazz = clazz;
                    // isOra is set from the matched name only, never from unmatched earlier names.
                    if (mappedClazz.StartsWith("oracle.ewt") || mappedClazz.StartsWith("oracle.forms"))
                    {
                        isOra = true; // we'll need this later, so cache it
                    }
                    return role;
                }
            }
            // With no match, mappedClazz falls back to the first class name and the role is
            // Unknown. An empty array makes clazzes[0] throw IndexOutOfRangeException.
            mappedClazz = clazzes[0];
            return Role.Unknown;
        }

        static AwtFlavorElement()
        {
            // This runs once before the type is first used, so the table is complete before any
            // instance calls MapClassToRole.
            classRoleMap = new Dictionary<string, Role>();
            SetupRoleMap();
        }

        private static void SetupRoleMap()
        {
            #region AWT
            // Entries are written with the indexer, so a repeated key overwrites the earlier role
            // instead of throwing. Base classes mapped to Unknown still count as a match and stop
            // the search in MapClassToRole.
            classRoleMap["java.awt.Component"] = Role.Unknown;

            classRoleMap["java.awt.Button"] = Role.Button;
            classRoleMap["java.awt.Canvas"] = Role.Picture;
            classRoleMap["java.awt.Checkbox"] = Role.CheckBox;
            classRoleMap["java.awt.Choice"] = Role.ComboBox;
            classRoleMap["java.awt.Container"] = Role.Container;
            classRoleMap["java.awt.Label"] = Role.Text;
            classRoleMap["java.awt.List"] = Role.List;
            classRoleMap["java.awt.Scrollbar"] = Role.ScrollBar;
            classRoleMap["java.awt.TextArea"] = Role.Text;
            classRoleMap["java.awt.TextField"] = Role.Text;
            classRoleMap["java.awt.Panel"] = Role.Container;
            classRoleMap["java.awt.Window"] = Role.Form;
            classRoleMap["java.awt.Dialog"] = Role.Form;
            classRoleMap["java.awt.JDialog"] = Role.Form;
            classRoleMap["java.applet.Applet"] = Role.Container;

            classRoleMap["java.awt.MenuItem"] = Role.MenuItem;
            classRoleMap["java.awt.MenuBar"] = Role.MenuBar;
            classRoleMap["java.awt.Menu"] = Role.ContextMenu;
            #endregion AWT

            #region Swing

            classRoleMap["javax.swing.JComponent"] = Role.Unknown;

            classRoleMap["javax.swing.JButton"] = Role.Button;
            classRoleMap["javax.swing.JRadioButton"] = Role.RadioButton;
            classRoleMap["javax.swing.JToggleButton"] = Role.CheckBox;
            classRoleMap["javax.swing.JCheckBox"] = Role.CheckBox;
            classRoleMap["javax.swing.JMenuItem"] = Role.MenuItem;
            classRoleMap["javax.swing.JComboBox"] = Role.ComboBox;
            classRoleMap["javax.swing.JList"] = Role.List;
            classRoleMap["javax.swing.JProgressBar"] = Role.ProgressBar;
            classRoleMap["javax.swing.JSlider"] = Role.Slider;
            classRoleMap["javax.swing.JSpinner"] = Role.Text;
            classRoleMap["javax.swing.JLabel"] = Role.Text;
            classRoleMap["javax.swing.JTree"] = Role.Tree;

            classRoleMap["javax.swing.JEditorPane"] = Role.Container;
            classRoleMap["javax.swing.JTextArea"] = Role.Text;
            classRoleMap["javax.swing.JTextField"] = Role.Text;
            classRoleMap["javax.swing.JTextPane"] = Role.Text;

            classRoleMap["javax.swing.Box"] = Role.Container;
            classRoleMap["javax.swing.JPanel"] = Role.Container;
            classRoleMap["javax.swing.JSplitPane"] = Role.Container;
            // JTabbedPane is a plain Container here; its tab handling lives in Visible, which
            // checks this exact class name.
            classRoleMap["javax.swing.JTabbedPane"] = Role.Container;
            classRoleMap["javax.swing.JRootPane"] = Role.Container;
            classRoleMap["javax.swing.JLayeredPane"] = Role.Container;
            classRoleMap["javax.swing.JScrollPane"] = Role.Container;
            classRoleMap["javax.swing.JViewport"] = Role.Container;
            classRoleMap["javax.swing.JScrollBar"] = Role.ScrollBar;

            classRoleMap["javax.swing.JToolBar"] = Role.ToolBar;

            classRoleMap["javax.swing.JMenuBar"] = Role.MenuBar;
            classRoleMap["javax.swing.JPopupMenu"] = Role.ContextMenu;

            classRoleMap["javax.swing.JOptionPane"] = Role.Container;
            classRoleMap["javax.swing.JApplet"] = Role.Container;

            classRoleMap["javax.swing.JSeparator"] = Role.Separator;

            classRoleMap["javax.swing.JToolTip"] = Role.ToolTip;

            classRoleMap["javax.swing.JTable"] = Role.Table;
            classRoleMap["javax.swing.table.JTableHeader"] = Role.Container;
            #endregion Swing

            #region Oracle
            // Every key in this group starts with oracle.ewt or oracle.forms, so a match here
            // makes MapClassToRole set isOra.
            classRoleMap["oracle.ewt.alert.AlertPane"] = Role.Container;
            classRoleMap["oracle.ewt.multiLineLabel.MultiLineLabel"] = Role.Text;
            classRoleMap["oracle.ewt.button.ButtonBar"] = Role.ToolBar;
            classRoleMap["oracle.ewt.button.ContinuousButton"] = Role.Button;
            classRoleMap["oracle.ewt.button.PushButton"] = Role.Button;
            classRoleMap["oracle.ewt.dTree.DTree"] = Role.Tree;
            classRoleMap["oracle.ewt.EwtComponent"] = Role.Unknown;
            classRoleMap["oracle.ewt.imageCanvas.ImageCanvas"] = Role.Container;
            classRoleMap["oracle.ewt.lwAWT.LWDataSourceList"] = Role.List;
            classRoleMap["oracle.ewt.lwAWT.LWCheckbox"] = Role.CheckBox;
            classRoleMap["oracle.ewt.lwAWT.LWComponent"] = Role.Unknown;
            classRoleMap["oracle.ewt.lwAWT.LWContainer"] = Role.Container;
            classRoleMap["oracle.ewt.lwAWT.LWDataSourceList$Content"] = Role.Container;
            classRoleMap["oracle.ewt.lwAWT.LWLabel"] = Role.Text;
            classRoleMap["oracle.ewt.lwAWT.lwMenu.LWMenu"] = Role.MenuItem;
            classRoleMap["oracle.ewt.lwAWT.lwMenu.LWMenuBar"] = Role.MenuBar;
            classRoleMap["oracle.ewt.lwAWT.lwMenu.LWMenuItem"] = Role.MenuItem;
            classRoleMap["oracle.ewt.lwAWT.lwMenu.LWPopupMenu"] = Role.ContextMenu;
            classRoleMap["oracle.ewt.lwAWT.LWScrollbar"] = Role.ScrollBar;
            // Nested classes use the $ form, so these keys match only names given in that form.
            classRoleMap["oracle.ewt.lwAWT.lwWindow.laf.TitleBar"] = Role.TitleBar;
            classRoleMap["oracle.ewt.lwAWT.lwWindow.laf.TitleBar$SystemMenu"] = Role.ContextMenu;
            classRoleMap["oracle.ewt.lwAWT.lwWindow.laf.TitleBar$SystemMenuBar"] = Role.MenuBar;
            classRoleMap["oracle.ewt.lwAWT.lwWindow.LWWindow"] = Role.Form;
            classRoleMap["oracle.ewt.scrolling.scrollBox.EwtLWScrollbar"] = Role.ScrollBar;
            classRoleMap["oracle.ewt.scrolling.scrollBox.ScrollBox"] = Role.Container;
            classRoleMap["oracle.ewt.tabBar.TabBar"] = Role.TabPageList;
            classRoleMap["oracle.ewt.tabPanel.TabPanelSheet"] = Role.Container;
            classRoleMap["oracle.ewt.toolBar.ToolBar"] = Role.ToolBar;
            classRoleMap["oracle.forms.ui.DrawnPanel"] = Role.Container;
            classRoleMap["oracle.forms.ui.ExtendedFrame"] = Role.Container;
            classRoleMap["oracle.ewt.lwAWT.lwText.LWTextArea"] = Role.Text;
            classRoleMap["oracle.forms.ui.FormDesktopContainer"] = Role.Container;
            classRoleMap["oracle.forms.ui.FormsTabPanel"] = Role.Container;
            classRoleMap["oracle.forms.ui.mdi.MDIContainer"] = Role.Container;
            classRoleMap["oracle.forms.ui.mdi.MDIWindowMenu"] = Role.ContextMenu;
            classRoleMap["oracle.forms.ui.VBean"] = Role.Unknown;
            classRoleMap["oracle.ewt.lwAWT.LWChoice"] = Role.ComboBox;
            classRoleMap["oracle.ewt.lwAWT.lwText.LWTextField"] = Role.Text;
            #endregion Oracle
        }
    }
}
