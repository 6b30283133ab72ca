/*
 * Keeps the record item list view in step with the current record table and lets the user edit it.
 * Selecting a single row lays inline editor controls over its sub items; hiding them writes back
 * the values of touched editors into the shared selectedRecordItem and marks the recording
 * changed. Inserts, moves and removals change CurrentRecordedItems under the table's ItemLock and
 * then rebuild the list through UpdateListFromRecordTable, which restores the saved selection and
 * reopens the editors. Validation errors are shown as error markers placed inside the list. Drops
 * of copied record items, dragged rows, element infos or repository entries become new items,
 * replaced elements or argument bindings.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using System.Xml.Serialization;
using NLog;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Core.Recorder;
using Ranorex.Core.Testing;
using Ranorex.Controls.Repository;
using Ranorex.Controls.Infrastructure;
using Ranorex.Core.Repository;
using Ranorex.Controls.Telemetry;
using Ranorex.Core.Validation;
using Ranorex.Libs.FormsTheme;
using Ranorex.Libs;
using Ranorex.Controls.WinFormsTheme;

namespace Ranorex.Controls
{
    using KeyEventArgs = System.Windows.Forms.KeyEventArgs;
    /// <summary>
    /// A control that shows recorded items and allows to modify, reorder, add and remove elements.
    /// </summary>
    public partial class ItemRecorder : UserControl, IEntriesSelectable, IReadOnlyCapable, IHasPropertyContent
    {
        /// <summary>
        /// Raised if selected items were changed
        /// </summary>
        public event EventHandler<RecordItemEventArgs> SelectedItemsChanged;

        #region Fields

        /// <summary>
        /// Returns Cancel without opening anything when there is no item or the control is
        /// read-only. After the modal dialog closes, the recording and the repository are reported
        /// as changed whatever the result. Only on OK is the list rebuilt, the repository editor
        /// refreshed and the replacement tracked. If the dialog throws, the error is shown in a
        /// warning box and the result stays Cancel.
        /// </summary>
        private DialogResult OpenImageSelectionEditor(ImageSelectionEditorMode editMode, ElementRecordItem ri)
        {
            var res = DialogResult.Cancel;
            if (ri == null || IsReadOnly)
                return res;

            try
            {
                var isEditor = new ImageSelectionEditorForm(ri, editMode);
                res = isEditor.ShowDialog(this);

                OnRecordingChanged(true);

                this.RepositoryEditor.RaiseRepositoryChanged();

                if(res == DialogResult.OK)
                {
                    UpdateListFromRecordTable(causeOnRecordingChanged: true);
                    this.RepositoryEditor.UpdateContent();
                    
                    Ranorex.Core.RxTelemetry.Client.Track(Ranorex.Core.RxTelemetry.Events.ImageValidationDialog.ImageReplaced(editMode.ToString(), Ranorex.Core.RxTelemetry.Events.ImageValidationDialog.DialogOrigin.Rrv));
                }
                
            }
            catch (Exception err)
            {
                _ = MessageBox.Show(this, err.GetExceptionFullMessage(), "Unable to edit location or image", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return res;
        }

        /// <summary>
        /// Goes through the internal overload, whose default commits the touched editors.
        /// </summary>
        private void HideListViewItemEditors()
        {
            HideListViewItemEditorsInternal();
        }

        /// <summary>
        /// Same as the internal call, but keeps the list's layout suspended while editors are
        /// committed and removed.
        /// </summary>
        private void HideListViewItemEditors(bool commit)
        {
            this.lvItems.SuspendLayout();
            HideListViewItemEditorsInternal(commit);
            this.lvItems.ResumeLayout();
        }

        /// <summary>
        /// Returns the currentlySelectedRecordItem field, which is a different field from
        /// selectedRecordItem that the inline editors set and clear.
        /// </summary>
        public RecordItem CurrentlySelectedRecordItem
        {
            get { return currentlySelectedRecordItem; }
        }

        /// <summary>
        /// Always hides and commits the current editors first, so at most one row has editors at a
        /// time. Stops there for a null row, a read-only control or a control being disposed; the
        /// finally block then leaves currentDefaultEditor null. Editors are collected in a list and
        /// added to the list view in one AddRange while updates are suspended.
        /// </summary>
        void ShowListViewItemEditors(ListViewItem listViewItem)
        {
            this.lvItems.SuspendLayout();
            this.lvItems.BeginUpdate();

            Control current = null;
            try
            {
                HideListViewItemEditorsInternal();

                if (listViewItem == null || IsReadOnly || this.Disposing)
                    return;

                // The row's Tag must be a RecordItem; a different Tag makes the cast throw, which
                // the catch below logs. This field is the item the later hide call commits into.
                selectedRecordItem = (RecordItem)listViewItem.Tag;

                var isFirstSubItem = true;
                var editorControlList = new List<Control>();

                //show editors
                foreach (ListViewItem.ListViewSubItem subItem in listViewItem.SubItems)
                {
                    // An empty bound is only logged; the editor is still created with those
                    // bounds.
                    if (subItem.Bounds.IsEmpty)
                        logger.Warn(() => "Invalid subitem count in record table");

                    //create the inline edit textbox for the separator item
                    if (listViewItem.Tag is SeparatorRecordItem separator)
                    {
                        // Separator rows get one text box on the first sub item only, later sub
                        // items create nothing. It is shifted right by 10 px and stretched to the
                        // row width less 10, e.g. a 400 px wide row gives a 390 px box.
                        if (isFirstSubItem)
                        {
                            var subItemBounds = subItem.Bounds;
                            subItemBounds.X += 10;
                            subItemBounds.Width = listViewItem.Bounds.Width - 10;

                            var ctrl = controlFactory.CreateEditTextBox(separator.Comment, subItemBounds);

                            current = ctrl;
                            ctrl.Tag = subItem.Tag;
                            // Entering the box marks it as touched, so only boxes the user entered
                            // are written back on hide.
                            ctrl.Enter += new EventHandler(ctrl_Enter);
                            ctrl.KeyDown += ctrl_KeyDown;
                            // Registered in editorControls so the hide call can commit, unhook and
                            // remove it later.
                            editorControls.Add(new EditorControlInfo(ctrl, subItem));
                            editorControlList.Add(ctrl);
                            (ctrl as TextBox).SelectAll();

                            //set a focus timer, this solves a bug where the focus leaves the
                            //textbox without entering the textbox after it was created
                            this.focusTimer.Interval = 100;
                            // The timer is one-shot: the tick handler unhooks itself and disables
                            // the timer, then focuses the control stored in Tag 100 ms later.
                            this.focusTimer.Enabled = true;
                            this.focusTimer.Tick += focusTimer_Tick;
                            this.focusTimer.Tag = ctrl;

                            isFirstSubItem = false;
                        }
                    }
                    else
                    {
                        //first subitem after image, skipped
                        if (isFirstSubItem)
                        {
                            // The first sub item of a normal row gets no editor; editors start at
                            // the second column.
                            isFirstSubItem = false;
                            continue;
                        }
                        bool jointPathCompactRepoItemNameCtrl;
                        //show edit control for this sub item
                        var ctrl = CreateEditorControl(selectedRecordItem, subItem, out jointPathCompactRepoItemNameCtrl);
                        // Sub items without an editor still get a non-editable label, so the whole
                        // row is covered by controls.
                        if (ctrl == null)
                        {
                            ctrl = controlFactory.CreateNonEditableLabel(subItem.Text, subItem.Bounds);
                        }
                        // The control flagged by CreateEditorControl becomes the default editor
                        // that InsertItemAt focuses after an insert.
                        if (jointPathCompactRepoItemNameCtrl)
                        {
                            current = ctrl;
                        }
                        // Disabled record items show their editors in the theme's disabled
                        // foreground colour.
                        ctrl.ForeColor = selectedRecordItem.Enabled ? ctrl.ForeColor : WinFormsThemeManager.Get(ThemeColors.ControlForegroundDisabled).Color;
                        ctrl.Enter += ctrl_Enter;
                        ctrl.Tag = subItem.Tag;
                        // Uses the row background computed from the row index so the editors blend
                        // into their row.
                        ctrl.BackColor = ItemRecorderUtil.GetRowBgColor(listViewItem.Index);
                        editorControls.Add(new EditorControlInfo(ctrl, subItem));
                        editorControlList.Add(ctrl);
                    }
                }

                lvItems.Controls.AddRange(editorControlList.ToArray());
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed; the finally block still resumes layout.
                logger.Warn(() => "Unexpected error in ShowListViewItemEditors(): " + ex);
            }
            finally
            {
                this.lvItems.ResumeLayout();
                this.lvItems.EndUpdate();
                // Set in finally so an early return or an error leaves it null or at the last
                // editor made.
                currentDefaultEditor = current;
            }
        }

        /// <summary>
        /// Only acts when exactly one row is selected. Up or Down in the separator text box moves
        /// focus back to the list and passes the key on through Keyboard.Down and Keyboard.Up.
        /// </summary>
        void ctrl_KeyDown(object sender, KeyEventArgs e)
        {
            // Validate this click is single click
            if (this.lvItems.SelectedIndices.Count != 1)
                return;

            // Validate this click is UP or DOWN
            if (e.KeyData == Keys.Down || e.KeyData == Keys.Up)
            {
                this.lvItems.Focus();
                // Processes pending messages so the focus change is handled before the key is
                // sent.
                Application.DoEvents();

                Keyboard.Down(e.KeyData);
                Keyboard.Up(e.KeyData);
            }
        }

        /// <summary>
        /// Runs once per shown separator box: unhooks and stops the timer before focusing the
        /// stored control.
        /// </summary>
        void focusTimer_Tick(object sender, EventArgs e)
        {
            this.focusTimer.Tick -= new EventHandler(focusTimer_Tick);
            this.focusTimer.Enabled = false;
            (this.focusTimer.Tag as Control).Focus();
        }

        /// <summary>
        /// Touched controls are the only ones HideListViewItemEditorsInternal writes back.
        /// </summary>
        void ctrl_Enter(object sender, EventArgs e)
        {
            touchedEditorControls.Add((Control)sender);
        }

        /// <summary>
        /// Commits by default.
        /// </summary>
        private void HideListViewItemEditorsInternal()
        {
            HideListViewItemEditorsInternal(true);
        }

        /// <summary>
        /// Re-entry guard: a call made while another is running returns at once, and the flag is
        /// reset in finally.
        /// </summary>
        private void HideListViewItemEditorsInternal(bool commit)
        {
            if (inHideListViewItemEditorsCall)
                return;

            var recordItemPropertyChanged = false;
            var editorCtrlsToRemove = new List<Control>();

            try
            {
                this.lvItems.SuspendLayout();
                this.lvItems.BeginUpdate();

                inHideListViewItemEditorsCall = true;

                //hide editors and commit prop changes of editor controls
                bool doCommit = !this.Disposing && commit && !IsReadOnly && selectedRecordItem != null;

                // Iterates a copy because editorControls is cleared further down.
                var editorControlSnapShot = new List<EditorControlInfo>(editorControls);
                foreach (var editCtrlInfo in editorControlSnapShot)
                {
                    // Each touched editor is written into selectedRecordItem; the OR keeps the
                    // flag true once any editor reports a change.
                    if (doCommit && touchedEditorControls.Contains(editCtrlInfo.Ctrl))
                        recordItemPropertyChanged |= UpdateValuesFromEditorControl(selectedRecordItem, editCtrlInfo.Ctrl, EditorAction.Nothing);

                    editorCtrlsToRemove.Add(editCtrlInfo.Ctrl);
                }

                // Unhooks Enter so removed editors no longer add themselves to
                // touchedEditorControls.
                foreach (EditorControlInfo editCtrlInfo in editorControlSnapShot)
                    editCtrlInfo.Ctrl.Enter -= new EventHandler(ctrl_Enter);
                editorControls.Clear();

                // Cleared so a later hide cannot commit into the item whose editors are gone.
                selectedRecordItem = null;

                foreach (var ctrl in editorCtrlsToRemove)
                {
                    lvItems.Controls.Remove(ctrl);
                    // Disposal is posted with BeginInvoke, so it runs later on the UI thread after
                    // this call returns.
                    this.BeginInvoke(new Action(() => ctrl.Dispose()));
                }

                currentDefaultEditor = null;

                touchedEditorControls.Clear();
            }
            finally
            {
                // Reset in finally so an exception cannot leave later calls blocked by the guard.
                this.inHideListViewItemEditorsCall = false;
                this.lvItems.EndUpdate();
                this.lvItems.ResumeLayout();
            }

            //if property of a record item has been changed, mark the record file as modified.
            if (recordItemPropertyChanged)
            {
                // Only a real property change refreshes the rows and marks the recording changed.
                this.lvItems.UpdateAllItems();

                OnRecordingChanged(true);
            }
        }
        #endregion

        #region Helpers

        /// <summary>
        /// True when the last selected row is not the last row, e.g. with 5 rows and a selection
        /// ending at index 4 it is false.
        /// </summary>
        bool IsMoveDownAllowed
        {
            get
            {
                return !IsReadOnly && lvItems.SelectedItems.Count > 0 &&
                    lvItems.SelectedIndices[lvItems.SelectedItems.Count - 1] < lvItems.Items.Count - 1;
            }
        }

        /// <summary>
        /// True when the first selected row is not row 0.
        /// </summary>
        bool IsMoveUpAllowed
        {
            get
            {
                return !IsReadOnly && lvItems.SelectedItems.Count > 0 &&
                    lvItems.SelectedItems[0].Index > 0;
            }
        }

        /// <summary>
        /// Wraps the index in a one-element array for SelectRecordingItems.
        /// </summary>
        public void SelectRecordingItem(int index)
        {
            this.SelectRecordingItems(new[] { index });
        }
        
        /// <summary>
        /// Items come in the order of SelectedItems; a row whose Tag is not a RecordItem adds null.
        /// </summary>
        public List<RecordItem> GetSelectedItems()
        {
            var selectedRecordItems = new List<RecordItem>();
            foreach (ListViewItem item in lvItems.SelectedItems)
            {
                selectedRecordItems.Add(item.Tag as RecordItem);
            }

            return selectedRecordItems;
        }

        /// <summary>
        /// Removes every error marker added by ValidateRecordItems and clears its error text first.
        /// </summary>
        public void ClearValidation()
        {
            foreach (var item in errorPlaceHolders)
            {
                errorProvider.SetError(item, string.Empty);
                lvItems.Controls.Remove(item);
            }

            errorPlaceHolders.Clear();
        }

        /// <summary>
        /// Inheritance is checked first, so an inherited method gets the derived icon even if it is
        /// also an external test method.
        /// </summary>
        private static Image GetImage(UserCodeMethodInfo wrappedInfo)
        {
            if (wrappedInfo.IsInherited)
            {
                return Images.UserCode_DerivedMethod16;
            }

            return wrappedInfo.IsExternalTestMethod ? Images.UserCode_CollectionMethod16 : Images.UserCode_LocalMethod16;
        }

        /// <summary>
        /// Replaces the selection; indices outside 0 to Count-1 are skipped. Each valid index is
        /// selected, the repository selection updated and the row scrolled into view, then the list
        /// takes focus and editors are repositioned.
        /// </summary>
        private void SelectRecordingItems(int[] indices)
        {
            this.lvItems.ClearSelection();

            foreach (int index in indices)
            {
                if (index > -1 && index < this.lvItems.Items.Count)
                {
                    this.lvItems.Items[index].Selected = true;
                    UpdateSelectedRepositoryItems();
                    this.lvItems.EnsureVisible(index);
                }
            }

            this.lvItems.Select();
            this.UpdateEditControlLocations();
        }

        /// <summary>
        /// Restores selection and scroll position by default.
        /// </summary>
        private void UpdateListFromRecordTable(bool causeOnRecordingChanged = true)
        {
            UpdateListFromRecordTable(causeOnRecordingChanged, true);
        }

        /// <summary>
        /// Does nothing until the control is loaded. Rebuilds the rows from the current table, then
        /// hides or reopens the editors for the selection, syncs the turbo button, optionally
        /// raises RecordingChanged and refreshes the info label and selection state.
        /// </summary>
        private void UpdateListFromRecordTable(bool causeOnRecordingChanged, bool restoreSelectionAndScrollPosition)
        {
            if (!isLoaded)
            {
                return;
            }

            RecordTable recordTable = CurrentRecordTable;

            // Update items
            this.lvItems.UpdateFromRecordTable(recordTable, restoreSelectionAndScrollPosition);

            // Force a clear if we're out of items or setup validation
            if ((recordTable == null) || (recordTable.RecordedItems.Count < 1))
            {
                // A null or empty table empties the list and editors and resets the status to
                // Ready.
                this.lvItems.Items.Clear();

                /*                
                    When hideListViewItemEditor() is called, the ListViewItems SubItems Bounds
                    are used to set the each editor's bounds. 
                    In an empty ListView, this SubItem's Bounds is empty, which raise an exception.
                 */

                HideListViewItemEditors();
                OnStatusTextChanged("Ready", RecorderStatus.Normal);
            }
            else // Setup validation
            {
                // Invalidates the table's validation result after the rebuild, since its items may
                // have changed.
                recordTable.InvalidateValidationResult();

                if (restoreSelectionAndScrollPosition)
                {
                    // Taken so the table's items do not change while the editors read them.
                    lock (recordTable.ItemLock)
                    {
                        var selectedListViewItems = this.lvItems.SelectedItems;
                        // No selection or read-only hides the editors; exactly one selected and
                        // editable reopens them. With two or more rows selected the current
                        // editors are left as they are.
                        if (selectedListViewItems.Count == 0 || IsReadOnly)
                        {
                            HideListViewItemEditors();
                        }

                        if (selectedListViewItems.Count == 1 && !IsReadOnly)
                        {
                            ShowListViewItemEditors(selectedListViewItems[0]);
                        }
                    }
                }

                if (!IsReadOnly)
                {
                    this.UpdateEditControlLocations();
                }
            }

            // The turbo button follows the table's setting after every rebuild.
            if (recordTable != null)
                turboToolButton.Checked = recordTable.ReplayEnableTurboMode;

            if (causeOnRecordingChanged)
            {
                OnRecordingChanged(true);
            }

            this.LayoutInfoLabel();
            this.UpdateSelectionChanged();
        }

        /// <summary>
        /// Clears old markers, then validates only when record and replay are enabled or the
        /// recording is editable. Each row with errors gets one marker whose tooltip is the first
        /// error's message.
        /// </summary>
        private void ValidateRecordItems()
        {
            ClearValidation();
            if (lvItems != null)
            {
                // Only validate if record/replay enabled or not readonly(=editing current rx-file)
                if (RecordReplayEnabled || !IsReadOnly)
                {
                    // The handler is detached while this call validates and attached again
                    // afterwards; removing before adding also keeps repeated calls from stacking
                    // subscriptions on the RecordTable event.
                    RecordTable.IsValidChanged -= recordTable_IsValidChanged;
                    if (CurrentRecordTable.Validate().HasErrors)
                    {
                        // Only the first error per LinkIndex becomes a marker; later errors for
                        // the same row are skipped.
                        HashSet<int> processedIndexes=new HashSet<int>();
                        foreach (var item in CurrentRecordTable.ValidationResult.Errors)
                        {
                            // avoid dupplicate repo item errors at same line
                            if(processedIndexes.Contains(item.LinkIndex))
                            {
                                continue;
                            } else {
                                processedIndexes.Add(item.LinkIndex);
                            }
                            // LinkIndex is used directly as the row index in the list view.
                            var listItem = lvItems.Items[item.LinkIndex];
                            var placeHolder = new ErrorPlaceHolder();
                            var ttBounds = listItem.SubItems[0].Bounds;
                            // The marker goes to x 0 at the vertical middle of the first sub item,
                            // e.g. bounds at Y 40 with height 20 give (0, 50).
                            ttBounds.Y = ttBounds.Y + ttBounds.Height / 2;
                            placeHolder.Location = new Point(0, ttBounds.Location.Y);

                            // verify we are visible in control
                            if (lvItems.TopItem.Bounds.Location.Y < placeHolder.Location.Y)
                            {
                                if (lvItems.ClientRectangle.Contains(placeHolder.Location))
                                {
                                    lvItems.Controls.Add(placeHolder);
                                    errorPlaceHolders.Add(placeHolder);
                                    errorProvider.SetError(placeHolder, item.DisplayMessage);
                                }

                            }

                        }
                        // Updated only when errors were found.
                        SetPlayButtonState();
                        
                    }
                    RecordTable.IsValidChanged += recordTable_IsValidChanged;
                }
            }
        }

        /// <summary>
        /// Inserts after the focused row when a row is selected, e.g. focused index 3 gives
        /// position 4; otherwise the position stays -1 and the item is appended. Tracks the added
        /// item type, the trigger field set by the caller, and for user code whether the method is
        /// external or from a library.
        /// </summary>
        private void InsertItem(RecordItem ri, bool doUpdate = true)
        {
            var insertPos = this.GetItemInsertPos();
            if (insertPos != -1)
                ++insertPos;

            string isExternal = null;
            string isFromLibrary = null;

            if (ri is UserCodeRecordItem urc)
            {
                // Without method info both values are reported as False.
                isExternal = "IsExternal: " + (urc.MethodInfo == null ? "False" : urc.MethodInfo.IsExternalTestMethod.ToString());
                isFromLibrary = "IsFromLibrary: " + (urc.MethodInfo == null ? "False" : urc.MethodInfo.IsSelectedFromLibrary.ToString());
                // Adding a method from that namespace is tracked separately with its full name.
                if ((urc.MethodInfo is object) && urc.MethodInfo.Namespace.Contains("Ranorex.AutomationHelpers"))
                {
                    Ranorex.Core.RxTelemetry.Client.Track(Ranorex.Core.RxTelemetry.Events.UserCodeLibrary.AutomationHelpersMethodAdded(urc.MethodInfo.FullName));
                }
            }

            Ranorex.Core.RxTelemetry.Client.Track(Ranorex.Core.RxTelemetry.Events.AddRecordItem.Event(recentTelemetryAddRecordItemTrigger, ri.GetType().Name, isExternal, isFromLibrary));

            this.InsertItemAt(ri, insertPos, doUpdate);
        }
        
        /// <summary>
        /// Same insert position rule as InsertItem, without telemetry.
        /// </summary>
        private void InsertItems(List<RecordItem> ris)
        {
            var insertPos = this.GetItemInsertPos();
            if (insertPos != -1)
                ++insertPos;
            this.InsertItemsAt(ris, insertPos);
        }

        /// <summary>
        /// Index -1 appends and turns index into the new last position. The saved selection is set
        /// to the new item, so the rebuild selects it and opens its editors; the default editor
        /// from that rebuild is focused.
        /// </summary>
        private void InsertItemAt(RecordItem ri, int index, bool doUpdate)
        {
            lock (CurrentRecordTable.ItemLock)
            {
                if (index != -1)
                    CurrentRecordedItems.Insert(index, ri);
                else
                {
                    CurrentRecordedItems.Add(ri);
                    index = CurrentRecordedItems.Count - 1;
                }
                this.lvItems.ClearSavedSelection(false);
                this.lvItems.AddToSavedSelection(index);
            }

            if (doUpdate)
                UpdateListFromRecordTable(true);
            if (currentDefaultEditor != null)
                currentDefaultEditor.Focus();
        }

        /// <summary>
        /// Inserts without copying any variables.
        /// </summary>
        private void InsertItemsAt(List<RecordItem> ris, int index)
        {
            InsertItemsAt(ris, index, (VariableStore)null);
        }

        /// <summary>
        /// Inserts the items as one block in their order and saves each position as the new
        /// selection. With a list of 5 and index -1, the first item is appended at 5, index becomes
        /// 6 and the next insert at 6 appends as well. Always rebuilds and raises RecordingChanged.
        /// </summary>
        private void InsertItemsAt(List<RecordItem> ris, int index, VariableStore varStore)
        {
            lock (CurrentRecordTable.ItemLock)
            {
                this.lvItems.ClearSavedSelection(false);

                foreach (var ri in ris)
                {
                    if (varStore != null)
                    {
                        //copy  all vars from the source record table
                        foreach (var name in ri.GetBoundVariableNames())
                        {
                            // When a source store is given, every bound variable found there is
                            // added to this table with its default value.
                            if (varStore.TryGetVariableStoreEntry(name, out var entry))
                                this.CurrentRecordTable.VariableStore.TryAddVariable(entry.VariableName, entry.DefaultValue);
                        }
                    }

                    if (index != -1)
                        CurrentRecordedItems.Insert(index, ri);
                    else
                    {
                        CurrentRecordedItems.Add(ri);
                        index = CurrentRecordedItems.Count - 1;
                    }
                    this.lvItems.AddToSavedSelection(index++);
                }
            }

            UpdateListFromRecordTable(true);
        }

        /// <summary>
        /// Returns the focused row's index only while some row is selected, otherwise -1.
        /// </summary>
        private int GetItemInsertPos()
        {
            int cpos = -1;

            ListViewItem focusedItem = this.lvItems.FocusedItem;

            if (focusedItem != null && this.lvItems.SelectedItems.Count > 0)
            {
                cpos = focusedItem.Index;
            }

            return cpos;
        }

        /// <summary>
        /// Moves the item and always rebuilds the list; only the RecordingChanged event is
        /// optional.
        /// </summary>
        private void MoveRecordItem(ListViewItem draggedItem, ListViewItem targetItem, bool causeOnRecordingChanged)
        {
            this.MoveRecordItem(draggedItem, targetItem);
            UpdateListFromRecordTable(causeOnRecordingChanged);
        }

        /// <summary>
        /// Removes the dragged item and inserts it at the target row's index taken before the
        /// removal. With rows 0 to 4, dragging row 1 onto row 3 lands it after the old row 3;
        /// dragging row 3 onto row 1 lands it before the old row 1. No target appends it.
        /// </summary>
        private void MoveRecordItem(ListViewItem draggedItem, ListViewItem targetItem)
        {
            var ri = CurrentRecordedItems[draggedItem.Index];
            lock (CurrentRecordTable.ItemLock)
            {
                CurrentRecordedItems.RemoveAt(draggedItem.Index);
                if (targetItem != null)
                    CurrentRecordedItems.Insert(targetItem.Index, ri);
                else
                    CurrentRecordedItems.Add(ri);
            }
       }

        /// <summary>
        /// Finds the item by reference and removes only the first match. If it is not found the
        /// method returns without raising RecordingChanged. The list view is not rebuilt here.
        /// </summary>
        private void RemoveRecordItem(RecordItem ri, bool causeOnRecordingChanged)
        {
            lock (CurrentRecordTable.ItemLock)
            {
                int itemIndex = -1;
                for (int i = 0; i < CurrentRecordedItems.Count; i++)
                {
                    if (CurrentRecordedItems[i] == ri)
                    {
                        itemIndex = i;
                        break;
                    }
                }

                if (itemIndex == -1)
                    return;
                CurrentRecordedItems.RemoveAt(itemIndex);
            }
            if (causeOnRecordingChanged)
                OnRecordingChanged(true);
        }

        #endregion

        #region Events
        /// <summary>
        /// Ignored when read-only; shows a wait cursor that the finally block restores. The first
        /// data format that matches decides the action: copied record items, dragged rows, one
        /// element info or repository entries. Errors, including configuration conflicts thrown
        /// during repository drops, are logged and not rethrown.
        /// </summary>
        private void lvItems_DragDrop(object sender, DragEventArgs e)
        {
            if (this.IsReadOnly)
                return;

            var oldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                Point clientPoint = this.lvItems.PointToClient(new Point(e.X, e.Y));
                ListViewItem dragToItem;
                // Gives the drop index for new items and the row under the drop point.
                int targetInsertPos = this.lvItems.GetItemDropIndex(out dragToItem);

                if ((e.Effect == DragDropEffects.Copy) && e.Data.GetDataPresent(RecordItemClipboardType))
                {
                    this.InsertItemsFromClipboardData(e.Data, targetInsertPos);
                }
                else if (e.Data.GetDataPresent(typeof(ListViewItem[]).FullName))
                {
                    this.DoDropForListViewItems(e, dragToItem);
                }
                else if (e.Data.GetData(typeof(ElementInfo).FullName) is ElementInfo elementInfo)
                {
                    var infos = new List<ElementInfo>();

                    infos.Add(elementInfo);

                    this.DoDropForElementInfos(targetInsertPos, infos);
                }
                else
                {
                    // Repository entries are turned into element infos first; the copy of entries
                    // from another configuration is deferred into postDataCopyAction so it runs
                    // just before items are changed or added.
                    if (e.Data.GetData(typeof(RepoClipboardObject).FullName) is RepoClipboardObject repoClipboardObject)
                    {
                        repoClipboardObject.IsDropped = true;
                        recentTelemetryAddRecordItemTrigger = Ranorex.Core.RxTelemetry.Events.AddRecordItem.Trigger.Drop;
                        var infos = this.PreProcessDropForRepoClipboardObject(repoClipboardObject, out var repoItemsNeedToBeCopied);
                        Action postDataCopyAction;

                        postDataCopyAction = () =>
                        {
                            if (repoItemsNeedToBeCopied)
                                this.CopyRepoItems(repoClipboardObject, infos);
                        };

                        var alreadyDone = false;

                        ListViewItem dragToItemResolved = null;
                        // Only a Move drop can target an existing row; a Copy drop always inserts
                        // new items.
                        if (e.Effect == DragDropEffects.Move)
                        {
                            dragToItemResolved = this.GetItemUnderMouse();
                        }


                        if (dragToItemResolved != null)
                        {
                            var clientSubitem = dragToItemResolved.GetSubItemAt(clientPoint.X, clientPoint.Y);
                            var tagString = clientSubitem?.Tag?.ToString() ?? string.Empty;
                            
                            // Dropping on the repository item column replaces that row's element
                            // with the first dropped entry and clears its helper screenshot before
                            // rebuilding and revalidating.
                            if (tagString == "repoitemname")
                            {
                                postDataCopyAction();
                                var newElementRi = (ElementRecordItem)dragToItemResolved.Tag;
                                newElementRi.Info = infos[0];
                                newElementRi.HelperScreenshot = null;
                                this.helperScreenshotNavigator.Image = null;
                                this.UpdateListFromRecordTable(true);
                                this.ValidateRecordItems();
                                this.SetPlayButtonState();
                                alreadyDone = true;
                            }
                            else if (clientSubitem != null && dragToItemResolved.Tag is IArguments)
                            {
                                alreadyDone = this.ShowContextMenuForArgsBinding(clientPoint, infos[0], postDataCopyAction);
                            }
                        }

                        // Anything not handled above is inserted as new items at the drop index.
                        if (!alreadyDone)
                            this.DoDropForElementInfos(targetInsertPos, infos, postDataCopyAction);
                    }
                }
            }
            catch (RanorexConfigurationConflictException ex)
            {
                // Same logging as the general catch below.
                logger.Warn(() => $"{this.GetType().Name}.lvItems_DragDrop failed: {ex}");
            }
            catch (Exception ex)
            {
                logger.Warn(() => $"{this.GetType().Name}.lvItems_DragDrop failed: {ex}");
            }
            finally
            {
                Cursor.Current = oldCursor;
            }
        }

        /// <summary>
        /// Returns false only when there is no row at the point or the row has no arguments;
        /// otherwise true, even if nothing could be bound. The menu's Tag must hold the dropped
        /// info before the menu items are built, since they read it. Tries the argument of the
        /// column under the pointer first and falls back to listing every bindable argument.
        /// </summary>
        private bool ShowContextMenuForArgsBinding(Point clientPoint, ElementInfo info, Action onBeforeAddElementAction = null)
        {
            var item = lvItems.GetItemAt(clientPoint.X, clientPoint.Y);
            if (item == null)
                return false;

            if (!(item.Tag is IArguments iArgs))
                return false;

            var tagString = item.GetSubItemAt(clientPoint.X, clientPoint.Y)?.Tag?.ToString();
            this.contextMenuStripDropRepoIArgumentsSelect.Tag = info;

            var menu = this.contextMenuStripDropRepoIArgumentsSelect.Items;
            menu.Clear();

            var bindToArgItems = new List<ToolStripItem>();

            var matchingArg = ItemRecorderUtil.GetArgFromTagName(tagString, iArgs);
            if (!this.AddToolStripMenuItemBindArgumentToRepoItem(matchingArg, bindToArgItems, onBeforeAddElementAction))
            {
                matchingArg = null;
                foreach (var arg in iArgs.Arguments)
                {
                    this.AddToolStripMenuItemBindArgumentToRepoItem(arg, bindToArgItems, onBeforeAddElementAction);
                }
            }

            if (bindToArgItems.Count > 0)
            {
                // A matching column argument, or a single candidate that is still unbound, is
                // bound directly without a menu.
                if (matchingArg != null || (bindToArgItems.Count == 1 && ((Argument)bindToArgItems[0].Tag)?.Info == null))
                {
                    // The click runs the bind handler, including onBeforeAddElementAction, then
                    // the close handling is called by hand since no menu opened.
                    bindToArgItems[0].PerformClick(); // always single arg
                    this.OnContextMenuStripDropRepoIArgumentsSelectClosed();
                }
                else
                {
                    // With more than one candidate a separator and a bind-all item are added at
                    // the end.
                    this.AddToolStripMenuItemBindAllArgumentsToRepoItem(onBeforeAddElementAction, iArgs, bindToArgItems);

                    menu.AddRange(bindToArgItems.ToArray());

                    // The menu is shown through BeginInvoke, so it opens after the drop handling
                    // has returned.
                    _ = this.BeginInvoke(new Action(() => this.contextMenuStripDropRepoIArgumentsSelect.Show(this.lvItems, clientPoint)));
                }
            }

            return true;
        }

        /// <summary>
        /// Adds a menu item only for arguments whose value type is a repository entry and which are
        /// not already bound to the dropped info's id. For an argument named x with value type T
        /// the text reads "Bind to x (T)" when unbound, or "Replace x (T)" otherwise.
        /// </summary>
        private bool AddToolStripMenuItemBindArgumentToRepoItem(Argument arg, List<ToolStripItem> bindToArgItems, Action onBeforeAddElementAction)
        {
            if (arg?.IsValueTypeOfRepoEntry == true)
            {
                ElementInfo info = (ElementInfo)this.contextMenuStripDropRepoIArgumentsSelect.Tag;
                if (arg.Info is object && arg.Info.Id == info?.Id)
                    return false; // skip same id

                EventHandler clickAction = (sender, e) =>
                {
                    onBeforeAddElementAction?.Invoke();
                    this.toolStripMenuItemBindArgumentToRepoItem_Click(sender, e);
                };

                var addRemoveIcon = arg.RepoItemInfo.Entry == null ? "Bind to " : "Replace ";
                var menuItem = new ToolStripMenuItem(String.Format("{0}{1} ({2})", addRemoveIcon, arg.Name, arg.ValueType.Name),
                                                     RepositoryEntry.GetIcon(arg.BindToRepository()),
                                                     clickAction,
                                                     "toolStripMenuItemBindArgumentToRepoItem" + arg.Name);
                menuItem.Tag = arg;
                bindToArgItems.Add(menuItem);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Adds the bind-all entry only when more than one argument can be bound; its Tag holds the
        /// arguments owner.
        /// </summary>
        private void AddToolStripMenuItemBindAllArgumentsToRepoItem(Action onBeforeAddElementAction,
                                                                    IArguments iArgs, List<ToolStripItem> bindToArgItems)
        {
            if (bindToArgItems.Count > 1)
            {
                bindToArgItems.Add(new ToolStripSeparator());
                var menuItem = new ToolStripMenuItem("Bind to all arguments");
                menuItem.Tag = iArgs;
                menuItem.Click += (sender, e) =>
                {
                    onBeforeAddElementAction?.Invoke();
                    this.toolStripMenuItemBindAllArgumentsToRepoItem_Click(sender, e);
                };
                bindToArgItems.Add(menuItem);
            }
        }

        /// <summary>
        /// Throws on configuration conflicts before anything else. Each dragged id becomes an
        /// element info built from the live element when there is one, or from the absolute path
        /// alone. Entries that cannot be found are skipped; entries without a path are collected as
        /// invalid.
        /// </summary>
        private List<ElementInfo> PreProcessDropForRepoClipboardObject(RepoClipboardObject repoClipboardObject, out bool repoItemsNeedToBeCopied)
        {
            var infoList = new List<ElementInfo>();
            repoItemsNeedToBeCopied = false;

            if (repoClipboardObject != null)
            {
                ConfigConflictUtil.ThrowOnDropIfConfigConflicts(repoClipboardObject);

                var invalidDragEntries = new List<Guid>();
                foreach (var repoEntryId in repoClipboardObject.SelectedDragEntryIdList)
                {
                    var repoEntry = this.GetRepoEntryFromClipboardObject(repoEntryId, repoClipboardObject, out bool isSameConfig);
                    if (repoEntry != null)
                    {
                        var repoItemPath = repoEntry.AbsolutePath;

                        if (repoItemPath != null)
                        {
                            // Any entry from another configuration means the entries must be
                            // copied before use.
                            if (!isSameConfig)
                                repoItemsNeedToBeCopied = true;

                            var info = repoEntry.LiveElement != null ? ElementInfo.Create(repoEntry.LiveElement, repoItemPath, repoEntry.ReferencePath, false, false, "RepositoryEditor", false)
                                                                     : new ElementInfo(null, repoItemPath, null, "RepositoryEditor", repoEntry.Id);
                            // The info always carries the repository entry's id and live element.
                            info.Id = repoEntry.Id;
                            info.LiveReferenceElement = repoEntry.LiveElement;
                            infoList.Add(info);
                        }
                        else
                            invalidDragEntries.Add(repoEntryId);
                    }
                }

                //remove invalid entries (probably the technologies are not registered or not loaded correctly)
                if (repoItemsNeedToBeCopied)
                {
                    // Invalid ids are removed from the drag list only when a copy will happen, so
                    // the later copy does not include them.
                    foreach (var invalidEntryId in invalidDragEntries)
                        repoClipboardObject.SelectedDragEntryIdList.Remove(invalidEntryId);
                }
            }

            return infoList;
        }
        #endregion
    }
}
