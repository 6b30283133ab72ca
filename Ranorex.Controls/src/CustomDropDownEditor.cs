using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;

namespace Ranorex.Controls
{
    using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
    using MouseEventHandler = System.Windows.Forms.MouseEventHandler;
    using ToolTip = System.Windows.Forms.ToolTip;
    /// <summary>
    /// Shows a borderless ListBox in the property grid's drop-down. Subclasses fill List, and the
    /// selected item, converted by the property's converter, becomes the new value.
    /// </summary>
    internal abstract class CustomDropDownEditor : UITypeEditor
    {
        protected IWindowsFormsEditorService editorService;
        ListBox list;

        public TypeConverter Converter { get; set; }
        public override bool IsDropDownResizable { get { return true; } }
        public ToolTip ToolTip { get; set; }

        protected ListBox List { get { return list; } }

        protected abstract void OnListInitialize(ITypeDescriptorContext context);

        public override object EditValue(ITypeDescriptorContext context,
                                         IServiceProvider provider,
                                         object value) {
            editorService = (IWindowsFormsEditorService)provider.GetService(typeof(IWindowsFormsEditorService));

            // Used to convert value type into objects (eg string to int and back)
            Converter = context.PropertyDescriptor.Converter;

            // The tooltip and list are recreated on each call and disposed once the drop-down
            // closes.
            ToolTip = new ToolTip();

            list = new ListBox();

            list.ParentChanged += OnListBoxParentChanged;
            list.MouseMove += OnListBoxMouseMove;
            list.PreviewKeyDown += OnListBoxPreviewKeyDown;
            list.Click += OnListBoxClick;
            list.SelectionMode = SelectionMode.One;

            // Remove the listbox border
            list.BorderStyle = BorderStyle.None;

            // This must run after the handlers are attached and before the height calculation,
            // which reads the ItemHeight and Items set here. With ItemHeight 18, 25 items give
            // 18*10+3 = 183 px, 4 items give 75, and none gives 3.
            OnListInitialize(context);
            // Calculate the height of our dropdown control
            // Could use a max size for us to work with larger items
            list.Height = list.ItemHeight * Math.Min(list.Items.Count, 10) + 3;

            // Make our ListBox fill its parent
            // This ensures any added stuff will work
            // Even if the user resizes the drop-down like in WinForms
            list.Dock = DockStyle.Fill;

            // Show our dropdown control
            editorService.DropDownControl(list);

            // Get the Text of the selected value if we have a selected item
            // otherwise, return the original value

            object newvalue = null;
            // DropDownControl returns only after closing. No selection, including one cleared by
            // Escape or F4, keeps the original value.
            if (list.SelectedItem != null) {
                // Grab our text value
                // Convert the text value using our type converter
                // Return the result to the PropertyGrid
                newvalue = Converter.ConvertFromString(context, list.SelectedItem.ToString());
            } else {
                newvalue = value;
            }

            ToolTip.Dispose();
            list.Dispose();

            return newvalue;
        }

        void OnListBoxParentChanged(object sender, EventArgs e) {
            var control = (Control)sender;
            var parent = control.Parent;
            var container = control.Container;
        }

        void OnListBoxPreviewKeyDown(object sender, PreviewKeyDownEventArgs e) {
            // Ensure the escape key works
            if (e.KeyCode == Keys.Escape || e.KeyCode == Keys.F4) {
                // Clearing the selection makes EditValue return the original value, which cancels
                // the edit.
                this.list.ClearSelected();
            }
        }

        void OnListBoxMouseMove(object sender, MouseEventArgs e) {
            var index = list.IndexFromPoint(e.Location);
            if (index >= 0) {
                var item = List.Items[index].ToString();
                // The text is measured only when the hovered item changes. A tooltip appears only
                // when the text is at least as wide as the list.
                if (this.ToolTip.GetToolTip(List) != item) {
                    using (var gr = list.CreateGraphics()) {
                        if (gr.MeasureString(item, list.Font).Width >= list.Width)
                            this.ToolTip.SetToolTip(List, item);
                        else
                            this.ToolTip.SetToolTip(List, null);
                    }
                }
            } else {
                this.ToolTip.SetToolTip(List, null);
            }
        }

        void OnListBoxClick(object sender, EventArgs e) {
            if (editorService != null) {
                // Any click commits the item that the click selected.
                editorService.CloseDropDown();
            }
        }

        public override UITypeEditorEditStyle GetEditStyle(
                                        ITypeDescriptorContext context) {
            return UITypeEditorEditStyle.DropDown;
        }

        public override bool GetPaintValueSupported(ITypeDescriptorContext context) {
            return false;
        }

        protected static string GetCurrentValue(ITypeDescriptorContext context) {
            string value = null;
            try {
                // A null property value or any error yields null, so nothing is preselected.
                value = context.PropertyDescriptor.GetValue(context.Instance).ToString();
            }
            catch (Exception) { }

            return value;
        }
    }
}
