/*
 * A WinForms user control that shows the items of the current record table in a list view and
 * keeps a property grid, an undo stack, a repository editor and a data-binding pad in step with
 * that table. Changes to the table go through OnRecordingChanged, which updates the undo stack and
 * raises RecordingChanged. Repository changes go through repositoryEditor_RepositoryChanged, which
 * may merge repositories and then rebuild the list. Copying writes the selected items, the owner
 * table's id and its variable store as XML into a DataObject. The recordTable field, undoStack,
 * the Ctrl+R key flags and the ignoreRepositoryChanged counter are state shared across these
 * handlers.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Ranorex.Controls.Data;
using Ranorex.Controls.Data.ViewModels;
using Ranorex.Controls.Data.Views;
using Ranorex.Controls.Infrastructure;
using Ranorex.Controls.Repository;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using Ranorex.Core.Remoting;
using Ranorex.Core.Repository;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using Ranorex.Core.Utils;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Xml;

namespace Ranorex.Controls
{
    using MouseEventArgs = System.Windows.Forms.MouseEventArgs;
    using Button = System.Windows.Forms.Button;
    using DateTime = System.DateTime;
    public partial class ItemRecorder : UserControl, IEntriesSelectable, IReadOnlyCapable, IHasPropertyContent
    {
        ///
        /// Gets a list of all repository items contained in the <see cref="CurrentRepository" /> of this <see cref="ItemRecorder" />.
        /// 
        public IList<RepositoryItem> CurrentRepositoryItems
        {
            // Copies AllItems into a new list and sorts it by Name with ordinal comparison, so
            // changing the result never changes the repository's membership. For example, "b",
            // "B", "a" sort as "B", "a", "b", because upper-case letters come before lower-case
            // ones. With no repository the result is an empty list, never null.
            get
            {
                if (CurrentRepository != null)
                {
                    var items = new List<RepositoryItem>();
                    items.AddRange(CurrentRepository.AllItems);
                    items.Sort((a, b) => string.Compare(a.Name, b.Name, StringComparison.Ordinal));
                    return items;
                }

                return new List<RepositoryItem>();
            }
        }
        #region GeneratedClassName

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string GeneratedCodeClassName
        {
            get => CurrentRecordTable.GeneratedCodeClassName;
            // The value is ignored when the control is read-only or the name is unchanged.
            // Otherwise it is written to the record table and the list is rebuilt.
            set
            {
                if (!IsReadOnly
                    && CurrentRecordTable.GeneratedCodeClassName != value)
                {
                    CurrentRecordTable.GeneratedCodeClassName = value;
                    UpdateListFromRecordTable(true);
                }
            }
        }
        #endregion

        #region undo stack
        /// 
        /// Gets the undo stack of this <see cref="ItemRecorder"/>.
        /// 
        public UndoStack<RecordTable, RecordTable.Memento> UndoStack
        {
            get { return undoStack; }
        }
        #endregion
        #region IEntriesSelectable members

        /// <summary>
        /// Builds one entry per selected row, holding the row index and its Tag. The entries are
        /// collected in a HashSet, so the array order is not tied to the selection order.
        /// </summary>
        SelectedData[] IEntriesSelectable.SelectedDataEntries
        {
            get
            {
                var selectedData = new HashSet<SelectedData>();

                foreach (ListViewItem item in lvItems.SelectedItems)
                {
                    var data = new SelectedData
                    {
                        Index = item.Index,
                        Data = item.Tag
                    };

                    selectedData.Add(data);
                }

                return selectedData.ToArray();
            }
        }
        #endregion

        public object[] SelectedObjects
        {
            get
            {
                // Null when no detail grid is attached. In hosted mode this is the case whenever
                // the control has lost focus, because OnLeave detaches the grid.
                return ItemDetailGrid?.SelectedObjects;
            }
        }

        internal IHostWindowProvider HostWindowProvider
        {
            get { return hostWindowProvider; }
            // Forwards the provider to the repository editor, when one exists, so both use the
            // same host window.
            set
            {
                hostWindowProvider = value;
                if (RepositoryEditor != null)
                    RepositoryEditor.HostWindowProvider = value;
            }
        }

        private PropertyGrid ItemDetailGrid
        {
            get { return itemDetailGrid; }
            // SetDetailGrid moves the event subscriptions to the new grid. The grid's content is
            // refreshed only when a grid is actually attached, so assigning null just detaches.
            set
            {
                SetDetailGrid(value);
                if (itemDetailGrid != null)
                {
                    UpdateDetailGridInternal();
                }
            }
        }

        private bool IsCurrentlySelectedRecordItemValid
        {
            get
            {
                // A missing item counts as invalid. Otherwise the item is valid when its own
                // Validate result reports no errors.
                return CurrentlySelectedRecordItem != null &&
                       !CurrentlySelectedRecordItem.Validate()
                               .HasErrors;
            }
        }
        ///
        /// Opens the VariableStoreEditorForm
        /// 
        /// Optionally pass the name of the variable expected to be selected
        /// when the form opens
        /// 
        public void OpenVariableStoreEditorForm(CaseInsensitiveString variableNameToSelect)
        {
            // The dialog edits the record table's variable store and can preselect a variable by
            // name. Only an OK result raises a repository change (skipped when read-only) and
            // refreshes the data-binding pad, so Cancel changes nothing here.
            var variableStoreEditorForm = VariableStoreEditorForm.Create(
                CurrentRecordTable.VariableStore, variableNameToSelect);

            if (variableStoreEditorForm.ShowDialog(this) == DialogResult.OK)
            {
                if (!IsReadOnly)
                    RepositoryEditor.RaiseRepositoryChanged(true, true);
                UpdateDataBindingPadView();
            }
        }

        /// <summary>
        /// While running or recording, Stop is enabled and raised above Play, and Save is disabled.
        /// When idle, Play is raised to the front and Save is enabled only if the table is writable
        /// and dirty. New and Load simply follow the idle state.
        /// </summary>
        public void SetButtonState(bool runningOrRecording)
        {
            RecordReplayEnabled = !runningOrRecording;

            if (runningOrRecording)
            {
                imageButtonStop.Enabled = true;
                imageButtonStop.BringToFront();
            }
            else
            {
                imageButtonPlay.BringToFront();
            }

            newToolButton.Enabled = !runningOrRecording;
            loadToolButton.Enabled = !runningOrRecording;
            if (!runningOrRecording)
                saveToolButton.Enabled = !IsReadOnly && IsDirty;
            else
                saveToolButton.Enabled = false;
        }

        public void InsertItemsFromClipboardData(IDataObject dataObject)
        {
            // Paste goes after the last entry of the current selection, or at the end of the list
            // when nothing is selected. For example, with rows 2 and 5 selected, the insert index
            // is 6.
            var index = CurrentRecordedItems.Count;
            var seletedItemsCount = lvItems.SelectedItems.Count;

            if (seletedItemsCount > 0)
                index = lvItems.SelectedItems[seletedItemsCount - 1].Index + 1;

            InsertItemsFromClipboardData(dataObject, index);
        }
        ///
        /// Removes the provided recorder items from the list
        /// 
        /// Items to remove
        public void RemoveRecorderItems(IList<RecordItem> items)
        {
            // Does nothing for an empty list or a read-only control. Each item is removed with
            // false, so the list is rebuilt only once after the loop and not once per item.
            if (items.Count > 0 && !this.IsReadOnly)
            {
                foreach (var item in items)
                {
                    RemoveRecordItem(item, false);
                }

                UpdateListFromRecordTable(true);
            }
        }
        /// 
        /// Gets the IDataObject for the currently selected items.
        /// 
        /// The clip board data.
        public IDataObject GetDataObjectForSelectedItems()
        {
            // Convenience overload that drops the list of copied items.
            IList<RecordItem> items;
            return GetDataObjectForSelectedItems(out items);
        }

        /// 
        /// Gets the IDataObject for the currently selected items and returns the
        /// items within the list.
        /// 
        /// The selected items.
        /// The clip board data.
        public IDataObject GetDataObjectForSelectedItems(out IList<RecordItem> items)
        {
            // Only rows whose Tag is a RecordItem are copied; other rows are skipped.
            items = new List<RecordItem>();

            foreach (var i in lvItems.SelectedItems)
            {
                var item = ((ListViewItem)i).Tag as RecordItem;
                if (item != null)
                {
                    items.Add(item);
                }
            }

            // The code cache is initialised for exactly the items that are serialised below,
            // before CreateXmlNode runs on them.
            RecordTable.InitCodeCache(items);

            // The clipboard XML has a "copydata" root carrying the owning table's id as the
            // OwnerId attribute, then the variable store node, then an "items" element. GetOwnerId
            // reads that attribute back and returns Guid.Empty when it is absent.
            var xmlDoc = new XmlDoc("copydata");
            xmlDoc.AddAttribute(XmlAttributeNames.OwnerId, CurrentRecordTable
                                                               .Id.ToString());
            xmlDoc.AddChild(CurrentRecordTable.VariableStore.GetXmlNode(xmlDoc));

            var itemsNode = xmlDoc.AddElement("items");
            foreach (var item in items)
            {
                var itemNode = item.CreateXmlNode(itemsNode, true, true);
                itemsNode.AddChild(itemNode);
            }

            // The XML text is stored under RecordItemClipboardType. The repository editor then
            // adds the repository items bound to the copied items to the same DataObject, so one
            // clipboard entry carries both.
            var itemsXmlString = xmlDoc.ToXmlString(XmlFormattingMode.Multiline);
            var data = new DataObject();
            data.SetData(RecordItemClipboardType, itemsXmlString);

            var boundRepoItems = CurrentRecordTable.GetBoundRepositoryItems(items, null);
            repositoryEditor.AddRepoClipboardObject(data, boundRepoItems, null);
            return data;
        }

        /// <summary>
        /// Returns the undo stack's disable context; callers are expected to dispose it, typically
        /// with a using block.
        /// </summary>
        public IDisposable CreateUndoStackDisableContext()
        {
            return undoStack.CreateDisableContext();
        }

        void IEntriesSelectable.SelectItems(int[] indices)
        {
            SelectRecordingItems(indices);
        }

        #region IHasPropertyContent
        /// <summary>
        /// A property edit coming from the host refreshes the list, the inline editors and the
        /// repository first, then the data-binding pad, so the pad reflects the updated table.
        /// </summary>
        public void OnPropertyValueChanged(PropertyValueChangedEventArgs e)
        {
            UpdateContentInternal();
            UpdateDataBindingPadView();
        }
        #endregion

        internal void UpdateContent()
        {
            UpdateContentInternal();
        }

        internal void UpdateDetailGrid()
        {
            UpdateDetailGridInternal();
        }

        internal void UpdateDataBindingPadView()
        {
            // Skips the update until the pad exists, the control has loaded and a table is set.
            // Otherwise CurrentRecordTable.VariableStore would be dereferenced too early.
            if (!DataBindingViewService.IsDataBindingPadCreated || !isLoaded || CurrentRecordTable == null)
                return;

            DataBindingViewService.UpdateView(
                DataBindingPadViewModel.CreateDataBindingModelForVariableStore(
                    CurrentRecordTable.VariableStore, () => OpenVariableStoreEditorForm(null)));
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            // Editor controls are only repositioned while the list is visible and focusable.
            if (Visible && CanFocus)
            {
                UpdateEditControlLocations();
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            // In hosted mode, the shared grid itemProps is attached before base.OnEnter runs and
            // detached again in OnLeave. This way only the recorder that has focus drives that
            // grid.
            if (hostMode != HostMode.StandAlone)
            {
                ItemDetailGrid = itemProps;
            }
            base.OnEnter(e);
            UpdateDataBindingPadView();
        }

        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            if (hostMode != HostMode.StandAlone)
            {
                ItemDetailGrid = null;
            }
        }

        /// <summary>
        /// Both wrappers discard the invoke result and only report whether the call was made
        /// without an exception.
        /// </summary>
        protected bool TryInvoke(Delegate method, params object[] args)
        {
            object returnValue;
            return TryInvoke(out returnValue, method, args);
        }

        protected bool TryBeginInvoke(Delegate method, params object[] args)
        {
            IAsyncResult asyncResult;
            return TryBeginInvoke(out asyncResult, method, args);
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            lvItems.RestoreColumnWidthsFromConfig();
            // The toggle's initial state is loaded from configuration before its CheckedChanged
            // handler is attached. As a result, this assignment does not run the handler.
            showPropertiesToolButton.Checked =
                Configuration.Current.Recorder.ScreenshotPanelVisible;
            splitContainer.Panel2Collapsed = !showPropertiesToolButton.Checked;
            showPropertiesToolButton.CheckedChanged +=
                showPropertiesToolButton_CheckedChanged;
            CreateBlankRecording(false);
            FillPlayContextMenuWithReportLevels();
            UpdateCodeGenMenuItems();

            // The info label is parented to the list view so it is drawn inside it.
            // LayoutInfoLabel then centres it over the list's client area.
            labelRecorderInfoText.Parent = lvItems;
            LayoutInfoLabel();
            // Width tracking starts only after the saved widths were restored, so the restore is
            // not tracked as a user change.
            lvItems.EnableColumnWidthTracking();
        }

        protected virtual void OnRecordingChanged(bool updateUndo)
        {
            OnRecordingChanged(updateUndo, EventArgs.Empty);
        }
        protected virtual void OnRecordingChanged(bool updateUndo, EventArgs eventArgs)
        {
            // The field is resynchronised with CurrentRecordTable first, and nothing happens when
            // no table is set. With updateUndo false the event is always raised. With true it is
            // raised only when UpdateState on the undo stack returns true.
            recordTable = CurrentRecordTable;
            if (recordTable == null)
                return;
            ResetValidation();

            saveToolButton.Enabled = IsDirty;
            SetPlayButtonState();

            UpdateDetailGridInternal();

            if (!updateUndo || (undoStack.UpdateState(recordTable)))
            {
                RecordingChanged?.Invoke(this, eventArgs);
            }
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Shortcuts are skipped while an inline editor has focus, so keys typed into the
            // editor are not taken by the list.
            if (!HasEditorControlFocus())
            {
                var modifier = keyData & Keys.Modifiers;
                var key = keyData & Keys.KeyCode;

                // Ctrl+R is not consumed here; it only sets both flags, which ProcessKeyPreview
                // checks on key-up to start recording.
                if (modifier == Keys.Control && key == Keys.R)
                    isControlHit = isRKeyHit = true;

                if (ControlsUtil.IsCopyShortcut(new System.Windows.Forms.KeyEventArgs(keyData)))
                {
                    CopySelectedItemsToClipboard(false);
                    return true;
                }

                if (ControlsUtil.IsPasteShortcut(new System.Windows.Forms.KeyEventArgs(keyData)))
                {
                    if (!IsReadOnly)
                    {
                        PasteSelectedItemsFromClipboard();
                    }
                    return true;
                }

                // Ctrl+Shift+R has Control|Shift as its modifier, so it never matches the plain
                // Control checks. It plays the whole recording only when the table is writable and
                // Play is enabled, after a telemetry event is tracked.
                if (keyData == (Keys.Control | Keys.Shift |
                                Keys.R) && !IsReadOnly && imageButtonPlay.Enabled)
                {
                    RxTelemetry.Client.Track(RxTelemetry.Events.RunTest.Event(RxTelemetry.Events.RunTest.Type.BeginLocal, ideService.RunWithDebugger, RxTelemetry.Events.RunTest.Trigger.Button));
                    PlayAll();
                    return true;
                }

                // S, O and N act only when the new/open/save buttons are shown and enabled;
                // otherwise the key falls through to the base class. Z, Y and X are always
                // consumed, even when they do nothing. Ctrl+X copies with true, which removes the
                // items after copying.
                if (modifier == Keys.Control)
                {
                    switch (key)
                    {
                        case Keys.S:
                            if (!IsReadOnly && saveToolButton.Enabled && showNewOpenSave)
                            {
                                saveToolButton_Click(this, EventArgs.Empty);
                                return true;
                            }
                            break;
                        case Keys.O:
                            if (loadToolButton.Enabled && showNewOpenSave)
                            {
                                loadToolButton_Click(this, EventArgs.Empty);
                                return true;
                            }
                            break;
                        case Keys.N:
                            if (newToolButton.Enabled && showNewOpenSave)
                            {
                                newToolButton_Click(this, EventArgs.Empty);
                                return true;
                            }
                            break;
                        case Keys.Z:
                            if (!IsReadOnly && toolStripButtonUndo.Enabled)
                            {
                                toolStripButtonUndo_Click(this, EventArgs.Empty);
                            }
                            return true;
                        case Keys.Y:
                            if (!IsReadOnly && toolStripButtonRedo.Enabled)
                            {
                                toolStripButtonRedo_Click(this, EventArgs.Empty);
                            }
                            return true;
                        case Keys.X:
                            if (!IsReadOnly)
                            {
                                CopySelectedItemsToClipboard(true);
                            }
                            return true;
                        case Keys.Enter:
                            OnViewCode();
                            return true;
                    }
                }
                else if (modifier == Keys.Alt)
                {
                    // Alt+Up and Alt+Down move the selection only when the move is allowed;
                    // otherwise the key passes on.
                    switch (key)
                    {
                        case Keys.Up:
                            if (IsMoveUpAllowed)
                            {
                                MoveSelectedItemsUp();
                                return true;
                            }

                            break;
                        case Keys.Down:
                            if (IsMoveDownAllowed)
                            {
                                MoveSelectedItemsDown();
                                return true;
                            }

                            break;
                    }
                }
                else if (modifier == Keys.None && key == Keys.F4)
                {
                    // F4 toggles the properties panel only in stand-alone mode and only while the
                    // toggle button is visible.
                    if (hostMode == HostMode.StandAlone && showPropertiesToolButton.Visible)
                    {
                        showPropertiesToolButton.Checked = !showPropertiesToolButton.Checked;
                        return true;
                    }
                }
            }

            return base.ProcessCmdKey(ref msg, keyData);
        }

        protected override bool ProcessKeyPreview(ref Message m)
        {
            // Starts recording once both keys of Ctrl+R are released. Pressing Ctrl+R sets both
            // flags. Releasing R first makes the XOR false, so only isRKeyHit is cleared.
            // Releasing Ctrl then makes the XOR true, which clears both flags and starts
            // recording. BeginInvoke runs the start after the key message is handled, and DoEvents
            // lets pending messages run first.
            if (m.Msg == WM_KEYUP &&
                !IsReadOnly &&
                imageButtonRecord.Enabled)
            {
                var keyCode = (Keys)((int)m.WParam) & Keys.KeyCode;

                if (isControlHit ^ isRKeyHit)
                {
                    isControlHit = isRKeyHit = false;
                    BeginInvoke(new System.Windows.Forms.MethodInvoker(() =>
                    {
                        Application.DoEvents();
                        OnRecordButtonClicked();
                    }));
                    return true;
                }
                else
                {
                    if (keyCode == Keys.Control ||
                        keyCode == Keys.ControlKey ||
                        keyCode == Keys.ControlKey)
                        isControlHit = false;
                    if (keyCode == Keys.R)
                        isRKeyHit = false;
                }
            }

            return base.ProcessKeyPreview(ref m);
        }

        /// <summary>
        /// Checks every row and returns true if any row with an index in the inclusive range
        /// [startIndex, endIndex] holds an enabled RecordItem. For example, 3 to 5 checks rows 3, 4
        /// and 5. A range with startIndex above endIndex always gives false.
        /// </summary>
        private static bool HasEnabledItems(ListView.ListViewItemCollection items, int startIndex, int endIndex)
        {
            foreach (ListViewItem item in items)
            {
                if (item.Index >= startIndex && item.Index <= endIndex)
                {
                    var recItem = item.Tag as RecordItem;
                    if (recItem != null && recItem.Enabled)
                        return true;
                }
            }

            return false;
        }

        ///
        /// Returns an error that should get displayed when changing location, code generator, element inspection
        /// 
        /// List of errors
        /// A single error to display
        private static CompatibilityCheckError GetErrorThatShouldGetDisplayed(IList<CompatibilityCheckError> errors)
        {
            // A LocationIncompatible error wins over the list order. For [other,
            // LocationIncompatible], the second error is returned. Otherwise the first error is
            // returned, and null for an empty list.
            foreach (var error in errors)
            {
                if (error.ErrorType == CompatibilityCheckError.ErrorTypes.LocationIncompatible)
                    return error;
            }

            if (errors.Count > 0)
                return errors[0];
            return null;
        }

        private static Guid GetOwnerId(XmlNode xmlNode)
        {
            if (xmlNode.HasAttribute(XmlAttributeNames.OwnerId))
                return xmlNode.Get<Guid>(XmlAttributeNames.OwnerId);
            return Guid.Empty;
        }

        private static void MergeToUserCodeMenuItem(
            UserCodeRecordItem newUserCodeRecordItem,
            IList<RecordItem> mergeItems)
        {
            // Null entries are skipped. Each comment is appended after a CR LF, so "x" plus "y"
            // gives "x\r\ny", and an empty starting comment leaves a leading line break.
            foreach (var item in mergeItems)
            {
                if (item != null)
                {
                    // Merge recorded items
                    newUserCodeRecordItem.AddInternalRecordItem(item);

                    // Merge comments
                    newUserCodeRecordItem.Comment = string.Format("{0}\r\n{1}", newUserCodeRecordItem.Comment, item.Comment);
                }
            }
        }

        private static string ProcessKeyEventMerge(List<KeyValuePair<KeyEventArgs, bool>> keyEvents)
        {
            var keyString = string.Empty;
            // The keystroke handler type is chosen from the optimisation setting. The caller's
            // list is cleared after conversion, so it is empty afterwards. An empty list yields an
            // empty string.
            var keystrokeHandler = KeystrokeHandlerFactory.Create(
                Configuration.Current.Recorder.UseKeystrokeOptimization);

            if (keyEvents.Count > 0)
            {
                keyString = keystrokeHandler.GetSequenceFromKeyEvents(keyEvents);
                keyEvents.Clear();
            }

            return keyString;
        }

        ///Callback for dragEnter/dragDrop in default mode
        ///Must always return Empty list of repositoryItems for Ranorex Recorder
        private static Func<List<ElementInfo>> emptyGetDropElementInfos()
        {
            // Each call of the returned delegate creates a new empty list.
            return () => new List<ElementInfo>();
        }

        private void SetImageBoxText()
        {
            SetImageBoxText(GetSelectedItems());
        }

        private void SetImageBoxText(IList<RecordItem> selectedItems)
        {
            // The no-image message depends on the selection count: no action selected, a single
            // action without a screenshot, or several actions.
            if (selectedItems.Count == 0)
            {
                helperScreenshotNavigator.SetNoImageMessage(Ranorex.Controls.Properties.Resources.ItemRecorderNoActionSelectedMessage);
            }
            else if (selectedItems.Count == 1)
            {
                helperScreenshotNavigator.SetNoImageMessage(Ranorex.Controls.Properties.Resources.ItemRecorderNoScreenshotAvailableMessage);
            }
            else if (selectedItems.Count > 1)
            {
                helperScreenshotNavigator.SetNoImageMessage(Ranorex.Controls.Properties.Resources.ItemRecorderMultipleActionsSelectedMessage);
            }
        }

        private void helperScreenshotNavigator_RequestDeleteImage(object sender, EventArgs e)
        {
            var item = GetSelectedItem();

            // Only element items carry a helper screenshot. Clearing it is recorded as an undoable
            // change before the displayed image is cleared.
            if (item != null && item.Tag is ElementRecordItem)
            {
                ((ElementRecordItem)item.Tag).HelperScreenshot = null;
                OnRecordingChanged(true);
                helperScreenshotNavigator.Image = null;
            }
        }

        private void lvItems_MouseClick(object sender, MouseEventArgs e)
        {
            // Will close the context menu if it's open
            contextMenuStripDropSelect.Close();
        }

        private void Cleanup()
        {
            // PreDisposeCleanup runs first because it still needs validateTimer and the event
            // hooks. Setting ItemDetailGrid to null goes through SetDetailGrid, which also
            // detaches the grid's event handlers.
            PreDisposeCleanup();

            validateTimer = null;
            ItemDetailGrid = null;
            lvItems = null;
            lastClickedItem = null;
            currentlySelectedRecordItem = null;
            undoStack = null;
            recordTable = null;
            RepositoryEditor = null;
            runContextObserver.Dispose();
        }

        private void PreDisposeCleanup()
        {
            // A failure to hide the editors is logged and not thrown, so the unsubscription and
            // the timer stop below still run.
            try { HideListViewItemEditors(false); }
            catch (Exception ex)
            {
                logger.Warn(ex, "HideListViewItemEditors failed");
            }

            RecordTable.IsValidChanged -= recordTable_IsValidChanged;

            if (validateTimer != null)
            {
                validateTimer.Stop();
            }
        }

        private void SetDetailGrid(PropertyGrid grid)
        {
            // Assigning the grid that is already attached returns at once, which avoids detaching
            // and re-attaching the same handlers. The old grid's handlers are always removed
            // before the new grid's are added, so a grid never has a handler twice.
            if (grid == itemDetailGrid)
                return;
            if (HostMode != HostMode.StandAlone)
                showPropertiesMenuItem.Click -= showPropertiesMenuItem_Click;

            if (itemDetailGrid != null)
            {
                itemDetailGrid.PropertyValueChanged -= itemDetailGrid_PropertyValueChanged;
                itemDetailGrid.SelectedObjectsChanged -= ItemDetailGrid_SelectedObjectsChanged;
            }

            itemDetailGrid = grid;

            if (itemDetailGrid != null)
            {
                itemDetailGrid.PropertyValueChanged += itemDetailGrid_PropertyValueChanged;
                itemDetailGrid.SelectedObjectsChanged += ItemDetailGrid_SelectedObjectsChanged;
            }
        }

        private void ResetUndoStack()
        {
            // After clearing, the current table state is registered again, so it becomes the new
            // baseline for undo.
            undoStack.Clear();
            undoStack.UpdateState(recordTable);
        }

        private bool TryInvokeInternal(out object returnValue, InvokeDelegate invokeMethod, Delegate method, params object[] args)
        {
            returnValue = null;

            // A disposed or disposing control, or one without a window handle, is not invoked; the
            // method returns false. Exceptions from the invoke are logged and also turned into
            // false.
            if (IsDisposed || Disposing || !IsHandleCreated)
                return false;

            try
            {
                returnValue = invokeMethod(method, args);
                return true;
            }
            catch (Exception ex)
            {
                logger.Warn(() => "TryInvoke encountered exception: " + ex);
                // Invoke can fail due to redirect or destroyed handle
                // Either case safe to ignore
                return false;
            }
        }

        private void validateTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                // The timer is stopped before validating, so each start produces a single
                // validation run. Exceptions are logged so they do not escape the timer callback.
                validateTimer.Stop();
                ValidateRecordItems();
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Exception in validateTimer_Tick():" + ex);
            }
        }

        private void undoStack_UndoStateChanged(object sender, EventArgs e)
        {
            if (isLoaded)
            {
                // Undo changes made before the control has loaded do not update lastChanged. The
                // undo and redo buttons are refreshed in every case.
                lastChanged = DateTime.Now;
            }

            SetRedoUndoEnabled();
        }

        private void SetRedoUndoEnabled()
        {
            // Read-only disables both buttons, whatever the stack allows.
            toolStripButtonRedo.Enabled = !IsReadOnly && undoStack.CanRedo;
            toolStripButtonUndo.Enabled = !IsReadOnly && undoStack.CanUndo;
        }

        private void itemDetailGrid_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            // Edits are ignored while the grid has no single selected object.
            if (ItemDetailGrid?.SelectedObject == null)
                return;

            UpdateContentInternal();
        }

        void ItemDetailGrid_SelectedObjectsChanged(object sender, EventArgs e)
        {
            OnSelectedObjectsChanged();
        }
        private void UpdateContentInternal()
        {
            // After the list is rebuilt, inline editors are shown again only for a single selected
            // row. The repository view and the selected repository items are then updated.
            UpdateListFromRecordTable(true);

            if (lvItems.SelectedItems.Count == 1)
            {
                ShowListViewItemEditors(GetSelectedItem());
            }

            RepositoryEditor.UpdateContent();
            UpdateSelectedRepositoryItems();
        }

        private void SetItemDetailGridFocus()
        {
            if (ItemDetailGrid != null)
            {
                ItemDetailGrid.Focus();
            }
        }

        private void LayoutInfoLabel()
        {
            // Centres the label over the list's client area. For example, a 400×300 client and a
            // 200×20 label give x=100 and y=140. The label is visible only when the list is empty
            // and this position lies within the margins: 4 pixels left and right, 30 at the top
            // and 4 at the bottom.
            var x = (lvItems.ClientSize.Width - labelRecorderInfoText.Width) / 2;
            var y = (lvItems.ClientSize.Height - labelRecorderInfoText.Height) / 2;
            labelRecorderInfoText.Text = RepositoryEditor != null ? NoItemsInfoLabelText : NoRepoInfoLabelText;
            labelRecorderInfoText.Visible = lvItems.Items.Count == 0
                                            && x >= 4 && x <= lvItems.ClientSize.Width - 4 && y >= 30 && y <= lvItems.ClientSize.Height - 4;
            labelRecorderInfoText.Location = new Point(x, y);
        }

        private void lvItems_Resize(object sender, EventArgs e)
        {
            // A resize moves the info label, restarts validation and stretches the last column to
            // fill the width.
            LayoutInfoLabel();
            ResetValidation();
            EnsureLastColumnFillsAvailableSpace();
        }
        private void OnSetRecordTable(RecordTable value, bool updateList)
        {
            OnSetRecordTable(value, updateList, EventArgs.Empty);
        }
        private void OnSetRecordTable(RecordTable value, bool updateList, EventArgs eventArgs)
        {
            // The old table's handlers are removed before the field is replaced, so stale tables
            // raise nothing into this control. The value is dereferenced after the swap, so it
            // must not be null.
            if (recordTable != null)
            {
                recordTable.NameChanged -= recordTable_NameChanged;
                recordTable.BoundUserCodeRepositoryItemsRequested -=
                    OnBoundUserCodeRepositoryItemsRequested;
                recordTable.RecordingModeChanged -= recordTable_RecordingModeChanged;
            }

            if (ItemDetailGrid != null)
            {
                ItemDetailGrid.SelectedObject = null;
            }

            recordTable = value;

            recordTable.BoundUserCodeRepositoryItemsRequested +=
                OnBoundUserCodeRepositoryItemsRequested;
            recordTable.NameChanged += recordTable_NameChanged;
            recordTable.RecordingModeChanged += recordTable_RecordingModeChanged;
            // false raises RecordingChanged without touching the undo stack. The list is rebuilt
            // when there is no repository editor yet or when the caller asked for it.
            OnRecordingChanged(false, eventArgs);

            if ((repositoryEditor == null) || updateList)
                UpdateListFromRecordTable(false);
            SetPlayButtonState();
            UpdateDataBindingPadView();
        }

        private void recordTable_RecordingModeChanged(object sender, EventArgs e)
        {
            // Stores the mode in a shared map keyed by the table id as a case-insensitive string,
            // then notifies the instance.
            var idKey = (CaseInsensitiveString)recordTable.Id.ToString();
            UpdateTreeNodeRecorder.RecordTableIdToMode[idKey] = recordTable.RecordingMode;
            UpdateTreeNodeRecorder.Instance.Notify();
        }

        private IList<RepositoryEntry> OnBoundUserCodeRepositoryItemsRequested()
        {
            var handler = BoundUserCodeRepositoryItemsRequested;
            // Returns an empty list when nobody is subscribed, so the record table never receives
            // null.
            return handler == null
                       ? new List<RepositoryEntry>()
                       : handler();
        }

        private void recordTable_IsValidChanged(object sender, RecordTable.IsValidChangedArgs e)
        {
            // Events raised on another thread are re-dispatched to the UI thread with a blocking
            // Invoke of this same handler.
            if (InvokeRequired)
            {
                Invoke(new System.Windows.Forms.MethodInvoker(() => recordTable_IsValidChanged(sender, e)));
                return;
            }

            var table = sender as RecordTable;
            // Only events for a table whose FileName equals the current table's are handled. A
            // valid state clears validation; an invalid one schedules it again. In both cases the
            // Play button follows the validity.
            if (table != null && table.FileName == CurrentRecordTable.FileName)
            {
                SetPlayButtonState(e.IsValid);
                if (e.IsValid)
                    ClearValidation();
                else
                {
                    ResetValidation();
                }
            }
        }

        private void recordTable_NameChanged(object sender, EventArgs e)
        {
            // Re-raised with the record table as sender, not this control.
            RecordingNameChanged?.Invoke(sender, EventArgs.Empty);
        }
        private void repositoryEditor_RepositoryChanged(object sender, RepositoryChangedEventArgs e)
        {
            // A positive counter means the change came from this control's own assignment inside
            // an IgnoreRepositoryChangedContext, so it is not processed again.
            if (ignoreRepositoryChanged > 0)
                return;
            // While recording or replaying, the change is only reported through
            // OnRecordingChanged(false). No merge or list rebuild happens.
            if (recorder != null || replay != null)
            {
                OnRecordingChanged(false);
                return;
            }

            var oldRepository = CurrentRepository;
            using (new IgnoreRepositoryChangedContext(this))
            {
                if (e.RequestMerge)
                {
                    // NOTE: Even if e.MergeRepository != null, this.repositoryEditor.Repository may not point to the same object!
                    // This is due to how repositoryEditor.ProcessReloadRepository(...) assigns .Repository
                    // while e.MergeRepository refers to repository.Backup

                    if (e.MergeRepository != null)
                        oldRepository = e.MergeRepository;

                    IDictionary<Guid, Guid> itemGuidMap;
                    // The merge returns the repository to use and a map from old to new item
                    // GUIDs. The record items are re-pointed only when the map has entries.
                    CurrentRepository = RepositoryEditor.TryMergeRepository(oldRepository,
                        CurrentRecordTable, out itemGuidMap);

                    // FIXING RxT-1184
                    if (itemGuidMap.Count > 0)
                        CurrentRecordTable.UpdateRecordItemInfos(itemGuidMap);
                }
            }

            // The undo history is reset only when the repository object itself changed and the
            // reason was Replaced or Loaded. Edits within the same repository keep their undo
            // history.
            var resetUndoStack = CurrentRepository != oldRepository &&
                                 (e.RepositoryChangeReason == RepositoryChangeReason.Replaced ||
                                  e.RepositoryChangeReason == RepositoryChangeReason.Loaded);

            // Brings CurrentRepository back in line with the editor's repository. The context
            // keeps this assignment from re-entering the handler.
            if (CurrentRepository != RepositoryEditor.Repository)
            {
                using (new IgnoreRepositoryChangedContext(this))
                {
                    CurrentRepository = RepositoryEditor.Repository;
                }
            }

            try
            {
                // A failed rebuild is logged and does not stop the undo reset below.
                UpdateListFromRecordTable(true);
            }
            catch (Exception ex)
            {
                logger.Warn(() => "Exception in UpdateListFromRecordTable(): " + ex);
            }

            if (resetUndoStack)
                ResetUndoStack();
        }
    }
}
