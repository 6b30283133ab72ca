/*
 * Holds the controls of one comparison-predicate row in the path editor and edits argument
 * collections with undo and redo. PredRow groups a checkbox, an optional operator combo, a value
 * combo, an optional variable button and two read-only labels. Its Layout method places them
 * across a width and shows either the combos or the labels, depending on the checkbox.
 * RecordItemArgumentsCollectionEditor adapts the WinForms CollectionEditor so it edits a new
 * Arguments built from the incoming value and records snapshots for Ctrl+Z and Ctrl+Y. It reaches
 * the built-in form's private controls by reflection. The result goes to the owner only if the
 * dialog was not cancelled and the arguments differ; a rejection or cancel restores the backed-up
 * variable store.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core.Data;
using Ranorex.Core.Path;
using Ranorex.Core.Recorder;

namespace Ranorex.Controls
{
    using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
    using Button = System.Windows.Forms.Button;
    using CheckBox = System.Windows.Forms.CheckBox;
    using ComboBox = System.Windows.Forms.ComboBox;
    using KeyEventHandler = System.Windows.Forms.KeyEventHandler;
    /// <summary>
    /// Every control it receives gets this row as its Tag, so the row can be found again from any
    /// of them.
    /// </summary>
    internal class PredRow
    {
        /// <summary>
        /// Its Checked state decides whether the editable combos or the read-only labels are
        /// visible, and whether VarButton can appear.
        /// </summary>
        internal readonly CheckBox         CbLeft;
        internal readonly ComboBox         CbOp;
        internal readonly VarComboBox      CbRight;
        internal readonly Button           VarButton;
        internal readonly TextBox          LabelRight;
        /// <summary>
        /// Created only when an operator combo is passed, so it stays null together with CbOp.
        /// </summary>
        internal readonly Label            LabelOp;
        internal readonly IDataProvider    DataProvider;
        internal          ComparisonPredicate Pred;
        internal          string           RightTextValue;
        internal          bool             IsSpecialRow;
        internal readonly Dictionary<string, string> CachedAttributeValues = new Dictionary<string, string>();
        /// <summary>
        /// Index of the last item of CbRight at construction, or -1 when that item is a fake item.
        /// </summary>
        internal          int              PreselectedItemIndex;

        public PredRow(CheckBox cbLeft, ComboBox cbOp, VarComboBox cbRight,
            Button varButton, ComparisonPredicate pred, string rightTextValue,
            IDataProvider dataProvider, bool disabled)
        {
            // CbOp, LabelOp and VarButton may be null when no operator combo or variable button is
            // passed, so theming skips nulls.
            void ApplyTheme(Control c)
            {
                if (c != null)
                {
                    WinFormsThemeManager.Apply(c, true);
                }
            }

            DataProvider = dataProvider;

            CbLeft = cbLeft;
            CbLeft.AutoEllipsis = true;
            CbLeft.Tag = this;
            CbLeft.Enabled = !disabled;
            if (cbOp != null)
            {
                CbOp = cbOp;
                CbOp.Tag = this;
                // The label shows the first four characters of the operator text, trimmed, so
                // CbOp.Text must be at least four characters long.
                LabelOp = new Label
                {
                    TextAlign = ContentAlignment.MiddleLeft,
                    Text = CbOp.Text.Substring(0, 4).Trim()
                };
                CbOp.Enabled = !disabled;
            }

            CbRight = cbRight;
            CbRight.Enabled = !disabled;
            CbRight.Tag = this;
            // An empty CbRight gives -1 here as well, since Count - 1 is then -1.
            PreselectedItemIndex = CbRight.Items.Count - 1;
            if (cbRight.IsFakeItem(PreselectedItemIndex))
            {
                PreselectedItemIndex = -1;
            }

            // A read-only, borderless TextBox in the group background colour looks like a label
            // but still lets the text be selected.
            LabelRight = new TextBox()
            {
                ReadOnly = true,
                BorderStyle = BorderStyle.None,
                AutoSize = false,
                BackColor = AdvancedRxPathEditor.GroupBackgroundColor
            };

            if (varButton != null)
            {
                VarButton = varButton;
                VarButton.Tag = this;
                // This is only an initial value; Layout recomputes visibility through
                // IsVarButtonVisible.
                VarButton.Visible = CbLeft.Checked;

            }

            Pred = pred;
            RightTextValue = rightTextValue;
            LabelRight.Text = MapValueLabelText(rightTextValue);

            ApplyTheme(CbLeft);
            ApplyTheme(CbOp);
            ApplyTheme(CbRight);
            ApplyTheme(VarButton);
            ApplyTheme(LabelOp);
            ApplyTheme(LabelRight);
        }

        /// <summary>
        /// Only null is mapped, to NullValue; every other string, including NullValue itself, is
        /// returned unchanged.
        /// </summary>
        public static string MapValueLabelText(string rightTextValue)
        {
            if (AdvancedRxPathEditor.NullValue == rightTextValue || rightTextValue == null)
            {
                return AdvancedRxPathEditor.NullValue;
            }

            return rightTextValue;
        }

        /// <summary>
        /// A ypos of -1 keeps every control's current Top and updates only horizontal positions,
        /// widths and visibility.
        /// </summary>
        public void Layout(int ypos, int w)
        {
            var withVarStores = DataProvider is VariableStore;
            // Both columns share what is left after the 16-pixel allowance and the operator width.
            // If LayoutLw were 100 and w 416, itemWidth is (416-16-100)/2 = 150, or 138 with a
            // VariableStore, which leaves room for VarButton.
            var itemWidth = (w - 16 - AdvancedRxPathEditor.LayoutLw) / 2  - (withVarStores ? 12 : 0);
            CbLeft.Left = AdvancedRxPathEditor.LayoutMargin;
            if (ypos != -1)
            {
                CbLeft.Top = ypos;
            }    

            CbLeft.Width = itemWidth;


            if (CbOp != null)
            {
                // The chained assignments put the operator combo and its label in the same slot,
                // so switching visibility does not shift the row.
                LabelOp.Width = CbOp.Width = AdvancedRxPathEditor.LayoutLw;
                LabelOp.Height = CbOp.Height = CbLeft.Height;
                LabelOp.Left = CbOp.Left = CbLeft.Right + AdvancedRxPathEditor.LayoutMargin;
                if (ypos != -1)
                {
                    LabelOp.Top = CbOp.Top = ypos;                    
                }
                CbOp.Visible = CbLeft.Checked;
                LabelOp.Visible = !CbLeft.Checked;
            }

            var binaryOpSeparatorSpace = 48;
            // Without an operator combo, the right column starts 48 pixels after the checkbox,
            // plus the margin.
            var rightLeftSpace = (CbOp != null ? CbOp.Right : (CbLeft.Right + binaryOpSeparatorSpace)) + AdvancedRxPathEditor.LayoutMargin;
            LabelRight.Left = CbRight.Left = rightLeftSpace;
            CbRight.Width = itemWidth;
            // The label gets the 12 pixels back because it is shown only when the row is
            // unchecked, and then VarButton is hidden.
            LabelRight.Width = itemWidth + (withVarStores ? 12 : 0);
            if (ypos != -1)
            {
                CbRight.Top = ypos;
                // The label sits 4 pixels lower than the combo it replaces.
                LabelRight.Top = CbRight.Top + 4;
            }

            CbRight.Visible = CbLeft.Checked;
            LabelRight.Visible = !CbLeft.Checked;

            if (VarButton != null)
            {
                VarButton.Visible = IsVarButtonVisible(withVarStores);
                // Placed 4 pixels right of CbRight, inside the 12 pixels taken from itemWidth.
                VarButton.Left = CbRight.Left + itemWidth + 4;

                if (ypos != -1)
                {
                    VarButton.Top = ypos;
                }
            }
        }

        /// <summary>
        /// Visible only with a VariableStore provider and a checked row, and hidden once the
        /// selected value is already a variable item.
        /// </summary>
        internal bool IsVarButtonVisible(bool withVarStores)
        {
            return withVarStores && CbLeft.Checked && !(CbRight.SelectedItem is VarComboBox.VarItemWrapper);
        }
    }


    /// <summary>
    /// Edits an Arguments collection through the standard collection dialog, adding undo and redo,
    /// read-only handling and a typed add menu taken from the owner.
    /// </summary>
    public class RecordItemArgumentsCollectionEditor : CollectionEditor
    {
        /// <summary>
        /// A snapshot keeps the variable store beside the arguments because restoring rebuilds
        /// Arguments and then assigns the store separately.
        /// </summary>
        private class ArgsMemento
        {
            internal Arguments args;
            internal VariableStore varStore;
        }
        private readonly IArguments                owner;
        private ListBox                              listbox;
        private UndoStack<Arguments, ArgsMemento> undoStack;
        private Arguments                         editArgs;
        private Dictionary<Type,Type>              typeLookUp;
        private bool                                 canceled;
        private PropertyGrid                         propertyGrid;

        /// <summary>
        /// The owner supplies IsReadOnly, SupportedTypes and PropertyName, and decides in
        /// SetArguments whether the edited result is accepted.
        /// </summary>
        internal RecordItemArgumentsCollectionEditor(IArguments owner)
            : base(typeof(List<Argument>))
        {
            this.owner = owner;
        }

        public override UITypeEditorEditStyle GetEditStyle(ITypeDescriptorContext context)
        {
            // With no context, no instance or an array instance, the editor still opens as a modal
            // dialog.
            if (context == null || context.Instance == null || context.Instance is Array)
            {
                return UITypeEditorEditStyle.Modal;
            }
            return base.GetEditStyle(context);
        }

        public override object EditValue(ITypeDescriptorContext context, IServiceProvider provider, object value)
        {
            if (value != null)
            {
                // The flag and undo history are reset for each edit, because the same editor
                // object can run several dialogs.
                canceled = false;
                undoStack = new UndoStack<Arguments, ArgsMemento>(CaptureState, 100);

                // Edits go to a new Arguments built from value, so returning value at the end
                // hands back the original object.
                editArgs  = new Arguments((Arguments) value);

                // The starting state is recorded before the events are attached, so undo can
                // return to the collection as it was opened.
                UpdateState(editArgs);
                AttachEvents(editArgs);

                // This clone is put back when the dialog is cancelled or the owner rejects the
                // arguments.
                var varsStoreBackup = editArgs.VariableStore.Clone();

                // The base call shows the dialog and returns after it closes; a cancel sets the
                // canceled flag through CancelChanges.
                base.EditValue(context, provider, editArgs);

                if (!canceled)
                {
                    if (HaveArgsChanged((Arguments)value, editArgs))
                    {
                        if (owner.SetArguments(editArgs))
                        {
                            return editArgs;
                        }
                        else
                        {
                            // A rejection is handled like a cancel, and the method then falls
                            // through to return the original value.
                            CancelChanges();
                            editArgs.VariableStore = varsStoreBackup;
                        }
                    }
                }
                else
                {
                    editArgs.VariableStore = varsStoreBackup;
                }
            }
            return value;
        }

        protected override CollectionForm CreateCollectionForm()
        {
            var form = base.CreateCollectionForm();
            // KeyPreview lets collectionForm_KeyDown see Ctrl+Z, Ctrl+Y and Delete before the
            // focused child control does.
            form.KeyPreview = true;
            form.KeyDown += collectionForm_KeyDown;
            form.HelpButton = false;
            form.FormClosing += collectionForm_FormClosing;
            // The property grid is reached by reflection so value changes can be recorded as undo
            // states.
            propertyGrid = GetFieldVal<PropertyGrid>("propertyBrowser", form);
            propertyGrid.PropertyValueChanged += propertyBrowser_PropertyValueChanged;
            propertyGrid.PropertySort = PropertySort.NoSort;
            propertyGrid.ToolbarVisible = false;
            listbox = GetFieldVal<ListBox>("listbox", form);
            listbox.DrawMode = DrawMode.Normal;
            GetFieldVal<Label>("membersLabel", form).Text = Properties.Resources.ArgumentEditorArgumentsText;
            // Up and down are hidden, so the order of arguments cannot be changed in the dialog.
            GetFieldVal<Button>("downButton", form).Visible = false;
            GetFieldVal<Button>("upButton", form).Visible = false;

            if (!owner.IsReadOnly)
            {
                GetFieldVal<Button>("removeButton", form).Click += removeButton_Click;

                // custom dropdown button for add
                var addButton = GetFieldVal<Button>("addButton", form);
                var fakeAddButton = new Button
                {
                    Text = addButton.Text,
                    Location = new Point(1, 1)
                };
                // The child button covers the real add button and forwards each click to it
                // through PerformClick.
                fakeAddButton.Click += (s, e) => addButton.PerformClick();
                addButton.Controls.Add(fakeAddButton);

                var contextMenuStrip = GetFieldVal<ContextMenuStrip>("addDownMenu", form);
                
                WinFormsThemeManager.Apply(contextMenuStrip, true);
            }

            form.Text = Properties.Resources.ArgumentEditorTitle + owner.PropertyName;
            WinFormsThemeManager.Apply(form, true);
            return form;
        }

        /// <summary>
        /// Reads a private instance field of the concrete form type. If the field is missing,
        /// GetField returns null and GetValue throws; a value of another type comes back as null.
        /// </summary>
        private static T GetFieldVal<T>(string p, CollectionForm collectionForm) where T : class
        {
            Type t = collectionForm.GetType();
            var flags = System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance;
            var field = t.GetField(p, flags);
            return field.GetValue(collectionForm) as T;
        }

        protected override bool CanRemoveInstance(object value)
        {
            return !owner.IsReadOnly;
        }

        protected override Type[] CreateNewItemTypes()
        {
            // The owner's supported types become the choices for new items; an empty list falls
            // back to the base editor's types.
            if (!owner.IsReadOnly && owner.SupportedTypes.Count > 0)
            {
                var types = new Type[owner.SupportedTypes.Count];
                owner.SupportedTypes.CopyTo(types, 0);
                return types;
            }
            return base.CreateNewItemTypes();
        }

        protected override string GetDisplayText(object value)
        {
            var arg = value as Argument;
            if (arg != null)
            {
                // For example, an argument named count of type Int32 is listed as "count (Int32)".
                return string.Format("{0} ({1})", arg.Name, arg.ValueType.Name);
            }
            return base.GetDisplayText(value);
        }

        protected override void CancelChanges()
        {
            base.CancelChanges();
            // EditValue and collectionForm_FormClosing read this flag to tell a cancelled dialog
            // from an accepted one.
            canceled = true;
        }

        protected override object CreateInstance(Type itemType)
        {
            if (typeLookUp == null)
            {
                // The lookup is built once and maps each supported type to itself, so duplicate
                // entries in SupportedTypes would make ToDictionary throw.
                typeLookUp = owner.SupportedTypes.ToDictionary(t => t);
            }

            if (!typeLookUp.TryGetValue(itemType, out itemType))
            {
                // A failed TryGetValue leaves itemType null, so any type that is not supported
                // becomes a string argument.
                itemType  = typeof(string);
            }

            return editArgs.CreateArgument(itemType);
        }

        protected override bool CanSelectMultipleInstances()
        {
            return false;
        }

        protected override object SetItems(object editValue, object[] value)
        {
            object result;

            // While the base rebuilds the collection, the disable context keeps its add and remove
            // events from recording intermediate snapshots; one snapshot follows.
            using (undoStack.CreateDisableContext())
            {
                result = base.SetItems(editValue, value);
            }

            UpdateState(editValue);

            return result;
        }

        #region private helpers

        private static ArgsMemento CaptureState(Arguments args)
        {
            return new ArgsMemento
            {
                args = new Arguments(args),
                varStore = args.VariableStore.Clone()
            };
        }

        private static Arguments RestoreFromState(ArgsMemento state)
        {
            return new Arguments(state.args) {
                VariableStore = state.varStore
            };
        }

        /// <summary>
        /// Arguments are compared by position, so the same arguments in another order also count as
        /// a change.
        /// </summary>
        private static bool HaveArgsChanged(Arguments argsBeforeEdit, Arguments editargs)
        {
            if (argsBeforeEdit.Count != editargs.Count)
            {
                return true;
            }
            else
            {
                for (int i = 0; i < argsBeforeEdit.Count; i++)
                {
                    if (!argsBeforeEdit[i].ValuesEqual(editargs[i]))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        private void collectionForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            //there is a bug with the collection editor it doesn't set the user's answer(OK, Cancel, Close) thus
            // If DialogResult equals Cancel we can safely assume that OK was pressed (bug)
            // In the case the user selects the close button this must be considered as a cancel.
            // We can distinguish between both cases using the closeReason.
            if ((((CollectionForm) sender).DialogResult == DialogResult.Cancel) && e.CloseReason != CloseReason.None && !canceled)
            {
                CancelChanges();
            }
        }

        private void removeButton_Click(object sender, EventArgs e)
        {
            // we are overwritting the remove button to make sure the correct argument is removed.
            // The data source of the list box is not sorted as opposed to is Items collection.
            OnListUpdate();
        }

        /// <summary>
        /// Gathers the Value of each list box item by reflection, then removes the first argument
        /// of editArgs that none of them holds. With an empty list box, that is the first argument.
        /// </summary>
        private void OnListUpdate()
        {
            Argument removeArg = null;

            var set = new HashSet<object>();
            System.Reflection.PropertyInfo argInfo = null;

            foreach (var item in listbox.Items)
            {
                if (argInfo == null)
                {
                    argInfo = item.GetType().GetProperty("Value");
                }

                var argPropertyValue = argInfo.GetValue(item, new object[0]);
                set.Add(argPropertyValue);
            }

            foreach (Argument arg in editArgs)
            {
                if (!set.Contains(arg))
                {
                    removeArg = arg;
                    break;
                }
            }

            if (removeArg != null)
            {
                editArgs.Remove(removeArg);
            }
        }

        private void collectionForm_KeyDown(object sender, KeyEventArgs e)
        {
            var collectionForm = (CollectionForm) sender;
            // we handle ctrl + z, ctrl + y
            // note: we handle delete only if our propertygrid is not focused
            if (e.Modifiers == Keys.Control)
            {
                // The selection is remembered because replacing the edit value refreshes the list;
                // it is restored only while the index is still within the item count.
                var selectedIndex = listbox.SelectedIndex;
                try
                {
                    listbox.BeginUpdate();
                    if (e.KeyCode == Keys.Z && undoStack.CanUndo)
                    {
                        // Undo rebuilds an Arguments from the snapshot, which then becomes the
                        // collection being edited.
                        editArgs = undoStack.Undo(RestoreFromState);
                        SetRestoredArgs(collectionForm, editArgs);
                        e.Handled = true;
                    }
                    else if (e.KeyCode == Keys.Y && undoStack.CanRedo)
                    {
                        editArgs = undoStack.Redo(RestoreFromState);
                        SetRestoredArgs(collectionForm, editArgs);
                        e.Handled = true;
                    }

                    // restore the same index
                    if (listbox.Items.Count > selectedIndex)
                    {
                        listbox.SelectedIndex = selectedIndex;
                    }
                }
                finally
                {
                    listbox.EndUpdate();
                }
            }
            else if (e.KeyCode == Keys.Delete && !propertyGrid.ContainsFocus)
            {
                if(owner.IsReadOnly)
                {
                    // In read-only mode Delete is consumed, so the base dialog removes nothing.
                    e.Handled = true;
                    return;
                }

                // we need to force it to be async since we are in the key handler
                // the value inside of the collection that is removed does not get updated immediately
                listbox.BeginInvoke(new MethodInvoker(this.OnListUpdate));
            }
        }

        private void AttachEvents(Arguments args)
        {
            args.ArgumentAdded += OnArgumentAddedOrRemoved;
            args.ArgumentRemoved += OnArgumentAddedOrRemoved;
        }

        private void OnArgumentAddedOrRemoved(object sender, EventArgs e)
        {
            // add & remove should also be recorded
            UpdateState(sender);
        }

        private void propertyBrowser_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // We need to update the stack only when a property changed.
            // Adding/Removing items automatically causes PropertyValueChanged to be raised
            // which needs to be ignored
            undoStack.UpdateState(editArgs);
        }

        private void UpdateState(object args)
        {
            // Senders from the ArgumentAdded and ArgumentRemoved events are Arguments instances,
            // so the cast holds for them.
            undoStack.UpdateState((Arguments) args);
        }

        private void SetRestoredArgs(CollectionForm collectionForm, Arguments restoredArgs)
        {
            // Removing the handlers before attaching them again leaves exactly one subscription
            // when editArgs already refers to restoredArgs.
            editArgs.ArgumentAdded -= OnArgumentAddedOrRemoved;
            editArgs.ArgumentRemoved -= OnArgumentAddedOrRemoved;
            // Setting EditValue makes the form show the restored collection in place of the one it
            // had.
            collectionForm.EditValue = restoredArgs;
            AttachEvents(restoredArgs);
        }
        #endregion
    }
}
