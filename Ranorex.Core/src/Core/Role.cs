using Ranorex.Core.Repository;
using Ranorex.Libs;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using static Ranorex.Imaging;

namespace Ranorex.Core
{
    using DateTime = System.DateTime;
    /// <summary>
    /// A capability that provides a standard and centralized categorization for UI elements.
    /// </summary>
    [Serializable]
    public sealed class Role : Capability
    {
        #region enums

        /// <summary>
        /// Defines the different kinds of scrollbar styles
        /// </summary>
        public enum ScrollBarStyle: int
        {
            /// <summary>
            /// Custom scrollbar style
            /// </summary>
            Custom = 0,
            /// <summary>
            /// Horizontal scrollbar style
            /// </summary>
            Horizontal = 1,
            /// <summary>
            /// Vertical scrollbar style
            /// </summary>
            Vertical = 2
        }
        #endregion

        #region static fields

        /// <summary>
        /// Indicates that an element represents a button.        
        /// </summary>
        public static readonly Role Button = new("Button", "Represents a push button.",
            CoreResources.Button, false, [new ActionDescriptor("Press", "Presses the button.", null, [])],
            [new AttributeDescriptor("Pressed", "True if the button is currently pressed.", typeof(bool), 9),
             new AttributeDescriptor("Text", "The text associated with the button.", typeof(string), 115, true, -1)],
            "text", //label ID
            "text"  //data ID
        );

        /// <summary>
        /// Represents a table cell.
        /// </summary>
        public static readonly Role Cell = new("Cell", "Represents a table cell.", CoreResources.Cell, false,
            [new ActionDescriptor("Select", "Selects the cell.", null, [])],
            [new AttributeDescriptor("Text", "The text content of the cell.", typeof(string), 130, true, -1),
             new AttributeDescriptor("Image", "The image content of the cell.", typeof(Image), 9),
             new AttributeDescriptor("ColumnIndex", "The index of the column the cell belongs to.", typeof(int), 120),
             new AttributeDescriptor("RowIndex", "The index of the row the cell belongs to cell.", typeof(int), 110),
             new AttributeDescriptor("IsHeader", "True if the cell is a row or column header.", typeof(bool), 105),
             new AttributeDescriptor("Selected", "True if the cell is currently selected.", typeof(bool), 9, false)
            ],
            null, //label ID
            "text" // data ID
        );

        /// <summary>
        /// Indicates that an element represents a checkbox.
        /// </summary>
        public static readonly Role CheckBox = new("CheckBox",
            "Represents a check box that allows the user to select a true or false condition.", CoreResources.CheckBox,
            false, [], [
                new AttributeDescriptor("Text", "The text associated with the checkbox.",typeof(string), 110, true, -1),
                new AttributeDescriptor("Checked", "True if the checkbox is checked or indeterminate.",typeof(bool), 9, false),
                new AttributeDescriptor("CheckState", "The state of the checkbox.",typeof(CheckState), 9, false)

            ],
            "text", //label ID
            "checked" // data ID
        );

        /// <summary>
        /// Represents a table column.
        /// </summary>
        public static readonly Role Column = new("Column", "Represents a table column.", CoreResources.Column,
            true, [new ActionDescriptor("Select", "Selects the entire column.", null, [])],
            [new AttributeDescriptor("Index", "The index of the column in the table.", typeof(int), 105),
             new AttributeDescriptor("Text", "The title of the column in the table.", typeof(string), 110, true, -1),
             new AttributeDescriptor("Selected", "True if the column is currently selected.", typeof(bool), 9, false)
            ],
            "text", //label ID
            "text" // data ID
        );

        /// <summary>
        /// A table row.
        /// </summary>
        public static readonly Role Row = new("Row", "Represents a table row.", CoreResources.Row, true,
            [new ActionDescriptor("Select", "Selects the entire row.", null, [])],
            [new AttributeDescriptor("Index", "The index of the row in the table.", typeof(int), 110),
             new AttributeDescriptor("Selected", "True if the row is currently selected.", typeof(bool), 9, false)],
            "index", //label ID
            null // data ID
        );

        /// <summary>
        /// Indicates that an element represents a combobox.
        /// </summary>
        public static readonly Role ComboBox = new("ComboBox", "Represents a combo box control.", CoreResources.ComboBox, false,
            [], [new AttributeDescriptor("DropDownVisible", "True if the dropdown part of the combobox is currently visible", typeof(bool), 9, false),
                 new AttributeDescriptor("SelectedItemIndex", "The index of the currently selected item.",typeof(int), 9, false),
                 new AttributeDescriptor("SelectedItemText", "The text of the currently selected item.",typeof(string), 90, false),
                 new AttributeDescriptor("Text", "The text contained in the textbox part of the combobox.", typeof(string), 91, false)],
            null, //label ID
            "text"  // data ID
        );

        /// <summary>
        /// Indicates a container.
        /// A container is a logical element containing other user elements, such as a groupbox or a panel.
        /// </summary>
        public static readonly Role Container = new("Container", "Represents a logical container element, such as a panel or groupbox.",
           CoreResources.Container, true, [],
           [new AttributeDescriptor("Caption", "The caption or title of the container.", typeof(string), 120, true, -1),
            new AttributeDescriptor("ContainerType", "The type of the container.", typeof(string), 118, true, -1)],
           "caption", //label ID
           null // data ID
        );
        /// <summary>
        /// Indicates an element representing a datetime picker or calendar.
        /// </summary>
        public static readonly Role DateTime = new("DateTime", "Represents a datetime picker or calendar control.",
                CoreResources.DateTime, false, [],
                        [new AttributeDescriptor("Value", "The date and/or time value of the element.", typeof(System.DateTime), 9, false)],
                        null, "value");

        /// <summary>
        /// Indicates an element representing the desktop.
        /// </summary>
        public static readonly Role Desktop = new("Desktop", "Represents the operating system desktop.", CoreResources.Desktop, true, [], []);

        /// <summary>
        /// Represents the host.
        /// </summary>
        public static readonly Role Host = new("Host", "Represents the host machine running Ranorex.", CoreResources.Host, true, [],
            [new AttributeDescriptor("MachineName", "The network name of the machine Ranorex is running on.", typeof(string), 110),
             new AttributeDescriptor("UserName", "The login name of the user who is running Ranorex.", typeof(string), 105),
             new AttributeDescriptor("OSVersion", "The operating system version of the machine running Ranorex.", typeof(string), 100),
             new AttributeDescriptor("RuntimeVersion", "The version of the .NET Runtime currently running Ranorex.",typeof(string), 100),
             new AttributeDescriptor("RanorexVersion", "The version of the Ranorex Framework in use.", typeof(string), 100),
             new AttributeDescriptor("OSEdition", "The Windows edition of the machine running Ranorex.", typeof(string), 100),
             new AttributeDescriptor("ProcessArchitecture", "The bit width architecture used by the current process.", typeof(string), 100),
             new AttributeDescriptor("VirtualMachineManufacturer", "The manufacturer of the virtual machine running the operating system.", typeof(string), 100),
             new AttributeDescriptor("RemoteSession", "True if the current user session is a remote session, i.e. operated via the remote desktop protocol.", typeof(bool), 100)          
            ],
            "machinename", //label ID
            "machinename" // data ID
        );

        /// <summary>
        /// Represents a form. A form can either be the application window (i.e. the application main window)
        /// or a dialog.
        /// </summary>
        public static readonly Role Form = new("Form", "Represents an application main window or a dialog window.", CoreResources.Form,
            true, [new ActionDescriptor("Activate", "Activates the form by bringing it to the foreground.", null, []),
                   new ActionDescriptor("Close", "Closes the form.", null, []),
                   new ActionDescriptor("Move", "Moves the form to a new location.", null,
                        [new ActionDescriptor.Argument("x", typeof(int), "The new x (left) position of the form."),
                         new ActionDescriptor.Argument("y", typeof(int), "The new y (top) position of the form.")]),
                   new ActionDescriptor("Resize", "Sets the size of the form.", null,
                        [new ActionDescriptor.Argument("width", typeof(int), "The new width of the form."),
                         new ActionDescriptor.Argument("height", typeof(int), "The new height of the form.")])
            ],
            [new AttributeDescriptor("Title", "The title of the form or application window.", typeof(string), 107, true, -1),
             new AttributeDescriptor("State", "The state of the form or application window.", typeof(FormWindowState), 9, false),
             new AttributeDescriptor("AppIcon", "The application icon if available.", typeof(Icon), 9),
             new AttributeDescriptor("Active", "True if the form is the currently active window.", typeof(bool), 9)],
            "title", // label ID
            null //data ID
        );

        /// <summary>
        /// Indicates an element which can be moved by the user.
        /// An example is the size grip in the bottom right corner of a window.
        /// </summary>
        public static readonly Role Grip = new("Grip", "Represents an element that can be moved or dragged, e.g. a size grip for resizing windows or controls.", CoreResources.Grip, false, [], []);

        /// <summary>
        /// The indicator part of a slider or scrollbar.
        /// </summary>
        public static readonly Role Indicator = new("Indicator", "Represents the indicator part of a slider or scrollbar.", CoreResources.Indicator, false, [], []);
        /// <summary>
        /// Indicates that an element represents a hyperlink.
        /// </summary>
        public static readonly Role Link = new("Link", "Represents a hyperlink.", CoreResources.Link, false, [new ActionDescriptor("Open", "Follows the hyperlink.", null, [])],
            [new AttributeDescriptor("Text", "The text displayed for the link.", typeof(string), 110, true, -1),
             new AttributeDescriptor("Url", "The target URL the link points to.", typeof(string), 108, true, -1)],
            "text", //label ID
            "text" // data ID
        );

        /// <summary>
        /// Represents a list, such as a listbox.
        /// </summary>
        public static readonly Role List = new("List", "Represents a logical list such as a listbox.", CoreResources.List, true, [],
            [new AttributeDescriptor("SelectedItemIndex", "The index of the currently selected item.",typeof(int), 9, false),
             new AttributeDescriptor("SelectedItemText", "The text of the currently selected item.",typeof(string), 90, false)],
            null, //label ID
            "selecteditemtext"  // data ID
        );

        /// <summary>
        /// Represents an item in a list.
        /// </summary>
        public static readonly Role ListItem = new("ListItem", "Represents an item in a list.", CoreResources.ListItem, false,
            [new ActionDescriptor("Select", "Selects the item.", null, [])],
            [new AttributeDescriptor("Text", "The text of the item.", typeof(string), 110, true, -1),
             new AttributeDescriptor("Index", "The index of the item in the container list.", typeof(int), 105),
             new AttributeDescriptor("Selected", "True if the item is currently selected.", typeof(bool), 9, false),
             new AttributeDescriptor("Image", "The image contained in the item.", typeof(Image), 9)],
            "text", //label ID
            "text" // data ID
        );

        /// <summary>
        /// Indicates that an element represents a menubar.
        /// </summary>
        public static readonly Role MenuBar = new("MenuBar", "Represents a menu bar.", CoreResources.MenuBar, true, [], []);

        /// <summary>
        /// Indicates that an element represents a toolbar.
        /// </summary>
        public static readonly Role ToolBar = new("ToolBar", "Represents a tool bar.", CoreResources.ToolBar, true, [], []);

        /// <summary>
        /// Indicates that an element represents a popup menu.
        /// </summary>
        public static readonly Role ContextMenu = new("ContextMenu", "Represents a context popup menu.", CoreResources.ContextMenu, true, [], []);

        /// <summary>
        /// Indicates that an element represents a menu item.
        /// </summary>
        public static readonly Role MenuItem = new("MenuItem", "Represents an entry in a menubar or context menu.", CoreResources.MenuItem, false,
            [new ActionDescriptor("Select", "Selects the menu item.", null, [])],
            [new AttributeDescriptor("Text", "The text of the menu item.", typeof(string), 110, true, -1),
             new AttributeDescriptor("Checked", "True if the menu item is checked.", typeof(bool), 9, false),
             new AttributeDescriptor("Image", "The image or icon of the menu item.", typeof(Image), 9)],
            "text", // label ID
            null // data ID
        );

        /// <summary>
        /// Indicates that an element represents a picture.
        /// </summary>
        public static readonly Role Picture = new("Picture", "Represents a picture, icon, image or diagram.", CoreResources.Picture, false, [], []);

        /// <summary>
        /// Indicates that an element represents a visual separator.
        /// Separators are contained in menus and toolbars.
        /// </summary>
        public static readonly Role Separator = new("Separator", "Represents a separator used for menus and toolbars.", CoreResources.Separator, false, [], []);

        /// <summary>
        /// Indicates an element representing a progress bar.
        /// </summary>
        public static readonly Role ProgressBar = new("ProgressBar", "Represents a progress bar.", CoreResources.ProgressBar, false, [],
                        [new AttributeDescriptor("Value", "The value of the progress bar.", typeof(double), 9),
                         new AttributeDescriptor("MinValue", "The minimum value of the progress bar.", typeof(double), 9),
                         new AttributeDescriptor("MaxValue", "The maximum value of the progress bar.", typeof(double), 9)],
                        null, "value");

        /// <summary>
        /// Indicates that an element represents a radio button.
        /// </summary>
        public static readonly Role RadioButton = new("RadioButton",
            "Represents a radio button which enables the user to select a single option from a group of choices.", CoreResources.RadioButton, false, [
                new ActionDescriptor("Select", "Selects the radio button.", null, [])
                ],
                [   new AttributeDescriptor("Text","The text associated with the radio button.", typeof(string), 110, true, -1),
                    new AttributeDescriptor("Checked","True if the radio button is currently selected.",typeof(bool), 9)
                ],
                "text", // label ID   
                null // data ID
       );

        /// <summary>
        /// Indicates that an element represents a scroll bar.
        /// </summary>
        public static readonly Role ScrollBar = new("ScrollBar", "Represents a vertical or horizontal scroll bar control.", CoreResources.ScrollBar, true, [],
            [new AttributeDescriptor("Value", "The current scroll value of the scrollbar.", typeof(double), 9, false),
             new AttributeDescriptor("MinValue", "The minimum scroll value of the scrollbar.", typeof(double), 9),
             new AttributeDescriptor("MaxValue", "The maximum scroll value of the scrollbar.", typeof(double), 9),
             new AttributeDescriptor("PageSize", "The size of the thumb, which represents the page size.", typeof(double), 9),
             new AttributeDescriptor("Style", "The scroll bar style (horizontal, vertical or custom).", typeof(ScrollBarStyle), 100)],
             null, //label ID
             "value"  // data ID
        );

        /// <summary>
        /// Indicates an element representing a slider.
        /// </summary>
        public static readonly Role Slider = new("Slider", "Represents a slider or trackbar control.", CoreResources.Slider, false, [],
                        [new AttributeDescriptor("MinValue", "The minimum value of the slider.", typeof(double), 9),
                         new AttributeDescriptor("MaxValue", "The maximum value of the slider.", typeof(double), 9),
                         new AttributeDescriptor("Value", "The current value of the slider.", typeof(double), 9, false)],
                        null, "value");

        /// <summary>
        /// Indicates an element representing a status bar.
        /// </summary>
        public static readonly Role StatusBar = new("StatusBar", "Represents a status bar usually located at the bottom of a form.", CoreResources.StatusBar, true, [], []);
        /// <summary>
        /// Indicates an element representing a table or grid, consisting of rows and columns.
        /// </summary>
        public static readonly Role Table = new("Table", "Represents a table or grid, consisting of rows and columns.", CoreResources.Table, true, [], []);

        /// <summary>
        /// Indicates an element representing a tabpage.
        /// </summary>
        public static readonly Role TabPage = new("TabPage", "Represents a tab page in a tab page list.", CoreResources.TabPage, true, [new ActionDescriptor("Select", "Activates the tab page.", null, [])],
            [new AttributeDescriptor("Title", "The title of the tab page.", typeof(string), 110, true, -1),
             new AttributeDescriptor("Index", "The index of the tab page in the tabpage list.", typeof(int), 108),
             new AttributeDescriptor("Selected", "True if the tab page is currently active.",typeof(bool), 9),
             new AttributeDescriptor("Image", "The icon of the tab page.",typeof(Image), 9)],
            "title",
            null
        );

        /// <summary>
        /// Indicates an element representing a tab page list.
        /// </summary>
        public static readonly Role TabPageList = new("TabPageList", "Represents a tab page list.", CoreResources.TabPageList, true, [], []);

        /// <summary>
        /// Indicates that an element represents an editbox, textarea, or static text.
        /// </summary>
        public static readonly Role Text = new("Text", "Represents an edit box, a text area, or static text.", CoreResources.Text, false, 
            [new ActionDescriptor("Select", "Selects the specified text range.", null,
                [new ActionDescriptor.Argument("start", typeof(int), "The start index of the range to select."), 
                 new ActionDescriptor.Argument("length", typeof(int), "The length of the range to select.")])],
            [new AttributeDescriptor("Caption", "The caption, if the text is not editable.", typeof(string), 107, true, -1),
             new AttributeDescriptor("Text", "The text content.", typeof(string), 90, false),
             new AttributeDescriptor("TextColor", "The text color.", typeof(string), 90, false),
             new AttributeDescriptor("BackgroundColor", "The text background.", typeof(string), 90, false),
             new AttributeDescriptor("SelectionStart","The start index of the selected text.",typeof(int), 9),
             new AttributeDescriptor("SelectionLength","The length of the selected text.",typeof(int), 9),
             new AttributeDescriptor("SelectionText","The selected text portion.",typeof(string), 90)],
            "caption", // label ID
            "text" // data ID
        );

        /// <summary>
        /// Indicates an element representing the title bar of a form.
        /// </summary>
        public static readonly Role TitleBar = new("TitleBar", "Represents the title bar of a form or dialog window.", CoreResources.TitleBar, false, [],
            [new AttributeDescriptor("Text", "The title bar text.", typeof(string), 110, true, -1)],
            "text", null);

        /// <summary>
        /// Indicates an element representing a tooltip.
        /// </summary>
        public static readonly Role ToolTip = new("ToolTip", "Represents tooltip popup.", CoreResources.ToolTip, false, [],
            [new AttributeDescriptor("Text", "The text of the tooltip.", typeof(string), 110, true, -1)]);

        /// <summary>
        /// Indicates that an element represents a tree.
        /// </summary>
        public static readonly Role Tree = new("Tree", "Represents a tree control.", CoreResources.Tree, true, [], []);

        /// <summary>
        /// Indicates an element representing an item in a tree.
        /// </summary>
        public static readonly Role TreeItem = new("TreeItem", "Represents an item in a tree.", CoreResources.TreeItem, false,
            [new ActionDescriptor("Select", "Selects the item.", null, [])],
            [new AttributeDescriptor("Text", "The text of the tree item.", typeof(string), 110, true, -1),
             new AttributeDescriptor("Checked", "True if the tree item is checked.", typeof(bool), 9, false),
             new AttributeDescriptor("Selected", "True if the tree item is selected.", typeof(bool), 9, false),
             new AttributeDescriptor("Expanded", "True if the tree item is expanded.", typeof(bool), 9, false),
             new AttributeDescriptor("Image", "The image or icon associated with the tree item.", typeof(Image), 9)],
            "text", //label id
            "text" //data id
        );

        /// <summary>
        /// Indicates an element representing a number picker.
        /// </summary>
        public static readonly Role NumberPicker = new("NumberPicker", "Represents a number picker.", CoreResources.Unknown, false, [],
                        [new AttributeDescriptor("Value", "The value of the number picker.", typeof(double), 9, false)],
                        "value", "value");

        /// <summary>
        /// Indicates that the role of an element cannot be further categorized.
        /// The element will most likely appear as 'Element' in the Ranorex tools.
        /// </summary>
        public static readonly Role Unknown = new("Unknown", "Element",
            "Represents a UI element which cannot be further categorized.",
                            CoreResources.Unknown, false, [], []);
        #endregion

        // combine core capabilities and roles (the order matters, because for capabilities
        // later entries take precedence over earlier entries)
        internal static readonly Capability[] AllRoles =
        [
              Button, Cell,
                Indicator,
                Row,
                Text,
                ToolBar, TitleBar, ToolTip,
                Tree, TreeItem, CheckBox, Column, ComboBox, Container, DateTime,
                Form,
                Grip, Picture, Link,
                List,
                ListItem,
                MenuBar, MenuItem,
                ProgressBar,
                RadioButton,
                ScrollBar, Separator, Slider,
                StatusBar, Table, TabPage, TabPageList, Desktop, Host, ContextMenu,
                NumberPicker,
                Unknown
        ];

        internal static readonly Capability[] AllCoreCapabilities = CombineRolesAndPredefinedCaps();

        private Role(string name, string description,
            Image icon, bool isUsefulContainer,
            IList<ActionDescriptor> actions, IList<AttributeDescriptor> attributes)
        : base(name, name, description, icon, isUsefulContainer, actions, attributes)
        {
            // nothing special to see here
        }

        private Role(string name, string shortName, string description,
            Image icon, bool isUsefulContainer,
            IList<ActionDescriptor> actions, IList<AttributeDescriptor> attributes)
        : base(name, shortName, description, icon, isUsefulContainer, actions, attributes)
        {
            // nothing special to see here
        }

        private Role(string name, string description,
            Image icon, bool isUsefulContainer,
            IList<ActionDescriptor> actions, IList<AttributeDescriptor> attributes,
            string labelAttributeName, string contentAttributeName)
        : base(name, name, description, icon, isUsefulContainer, actions, attributes, labelAttributeName, contentAttributeName)
        {
            // nothing special to see here
        }

        /// <summary>
        /// Gets the list of all known roles.
        /// </summary>
        public static IList<Capability> GetAllRoles()
        {
            return new ReadOnlyListWrapper<Capability>(AllRoles);
        }

        private static Capability[] CombineRolesAndPredefinedCaps()
        {
            Capability[] all = new Capability[AllRoles.Length + PredefinedCapabilities.Length];
            AllRoles.CopyTo(all, 0);
            PredefinedCapabilities.CopyTo(all, AllRoles.Length);
            return all;
        }

        private static Bitmap GetRoleIcon(string name)
        {
            var type = typeof(Role);
            // we may assume that the role assembly is correct    
            Stream iconStream = type.Assembly.GetManifestResourceStream($"{type.Namespace}.Resources.{name}");
            if (iconStream == null)
                throw new ArgumentException($"Resource '{name}' could not be found.");
            Bitmap icon = (Bitmap)Bitmap.FromStream(iconStream);
            return BitmapMemoryPressure.Add(icon);
        }
    }
}
