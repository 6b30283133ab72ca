/*
 * Covers several parts of the item recorder control: which "add action" menu entries show in each
 * recording mode, inserting device-orientation and user-code items, play button images for each
 * run context, stretching the last list column, and disposal. UpdateActionDropdownItems sets
 * visibility on the split button's entries, then rebuilds the "add new action" menu from clones of
 * them on each call. The column-width handler and the resize-start handler both work on lvItems.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ranorex;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using Reporting = Ranorex.Core.Reporting;
using Ranorex.Core.Remoting;
using Ranorex.Controls.UserCodeMethodInfoUI;
using Ranorex.Controls.Properties;
using Ranorex.Controls.Infrastructure;

namespace Ranorex.Controls
{
    public partial class ItemRecorder : UserControl, IEntriesSelectable, IReadOnlyCapable, IHasPropertyContent
    {
        #region Methods

        /// <summary>
        /// Updates the "Add new action" toolstrip buttons dependent
        /// on the current recorder status.
        /// Some Actions are only available in specific mode.
        /// </summary>
        private void UpdateActionDropdownItems()
        {
            var mode = CurrentRecordTable.RecordingMode;
            // Replay covers both run modes and recording covers both recording modes; the limited
            // variants differ only in what generalAvailable allows.
            var replay = mode == RecordTable.RecorderMode.Run || mode == RecordTable.RecorderMode.RunLimited;
            var recording = mode == RecordTable.RecorderMode.Recording || mode == RecordTable.RecorderMode.RecordingLimited;
            // True in Run, RunLimited and full Recording but false in RecordingLimited, so in that
            // mode only touch, key press, mobile app, deploy, orientation and close-app entries
            // stay visible.
            var generalAvailable = replay || mode == RecordTable.RecorderMode.Recording;
            toolStripMenuItemAddMouseItem.Visible = generalAvailable;
            toolStripMenuItemAddMouseWheelItem.Visible = generalAvailable;
            toolStripMenuItemAddTouchEvent.Visible = true;
            toolStripMenuItemAddKeyShortcutItem.Visible = generalAvailable;
            toolStripMenuItemAddKeySeqItem.Visible = generalAvailable;
            keyPressToolStripMenuItem.Visible = recording;
            toolStripMenuItemAddOpenWebItem.Visible = generalAvailable;
            toolStripMenuItemAddRunAppItem.Visible = generalAvailable;
            runMobileAppToolStripMenuItem.Visible = recording;
            toolStripMenuItemDeployAPK.Visible = recording;
            deployIOSAppToolStripMenuItem.Visible = recording;
            toolStripMenuItemAddCloseApp.Visible = true;
            toolStripMenuItemDeviceOrientation.Visible = recording;

            // Fills the original user-code entry's sub-items; its clone in the rebuilt menu is
            // filled separately after the loop.
            AddNewUserCodeSubItems(toolStripMenuItemAddUsercodeItem);

            var currentActions = toolStripSplitButtonAddItem.DropDownItems;
            // Clearing first keeps repeated calls from stacking duplicate entries.
            toolStripMenuItemAddNewAction.DropDownItems.Clear();

            ToolStripMenuItem userCodeMenuItem = null;
            // Only menu items and separators are carried over; any other item type is skipped, and
            // separators are recreated rather than cloned.
            foreach (var origItem in currentActions)
            {
                if (origItem is ToolStripMenuItem)
                {
                    var menuItem = ToolStripMenuItemCloneHelper.Clone((ToolStripMenuItem)origItem);
                    toolStripMenuItemAddNewAction.DropDownItems.Add(menuItem);

                    // A reference comparison finds which clone came from the user-code entry, so
                    // its sub-items can be added once the loop ends.
                    if (origItem == toolStripMenuItemAddUsercodeItem)
                    {
                        userCodeMenuItem = menuItem;
                    }
                }

                if (origItem is ToolStripSeparator)
                {
                    toolStripMenuItemAddNewAction.DropDownItems.Add(new ToolStripSeparator());
                }
            }

            if (userCodeMenuItem != null)
            {
                AddNewUserCodeSubItems(userCodeMenuItem);
            }
        }

        private void toolStripMenuItemDropSdo_Click(object sender, EventArgs e)
        {
            // With no dropped elements nothing is inserted. The list used below comes from a
            // second invocation, which is then reversed in place.
            if (getDropElementInfos.Invoke().Count < 1)
            {
                return;
            }

            var elements = getDropElementInfos.Invoke();
            elements.Reverse();

            foreach (var ei in elements)
            {
                // Every dropped element gets a Portrait item with the default duration, empty
                // strings and an empty rectangle.
                var item = new DeviceOrientationRecordItem(DeviceOrientation.Portrait, DeviceOrientationRecordItem.DefaultDuration, ei, string.Empty, string.Empty, recordTable, default(Rectangle), true);
                // Each item is inserted in the reversed order, and the same reversed list is then
                // passed on for selection.
                BindAndInsertDroppedItem(item);
            }
            SelectDroppedItems(elements);
        }

        private void lvItems_BeginningColumnWidthChanging(object sender, EventArgs e)
        {
            // Closes any open in-place editors as soon as a column drag begins.
            HideListViewItemEditors();
        }

        private void toolStripMenuItemAddExistingUsercodeItem_Click(object sender, EventArgs e)
        {
            // The tag holds an element only when the entry is bound to a repository element; the
            // method dialog is then filtered to methods taking repository arguments.
            var eiBound = ((ToolStripMenuItem)sender).Tag as ElementInfo;
            var userCodeMethodInfo = GetMethodSelectionFromUser(eiBound != null);

            if (userCodeMethodInfo == null)
                return;

            InsertNewUserCodeItem(userCodeMethodInfo);

            if (eiBound == null)
                return;

            // Drops the bound element onto the item just inserted, which the code expects to be
            // the focused list item.
            repositoryEditor.PerformDrop(eiBound, true, false);
            // The method-name cell is found by comparing each sub-item's tag text with the
            // MethodName column name.
            var subItem = lvItems.FocusedItem?.SubItems.OfType<ListViewItem.ListViewSubItem>().FirstOrDefault(si => si.Tag?.ToString() == RecordTable.Columns.MethodName.ToString());
            if (subItem == null)
                return;
            HideListViewItemEditors();
            // The context menu opens two pixels inside the cell's bottom-right corner.
            ShowContextMenuForArgsBinding(new Point(subItem.Bounds.Right - 2, subItem.Bounds.Bottom - 2), eiBound);
        }

        private void InsertNewUserCodeItem(UserCodeMethodInfo methodInfo)
        {
            // A non-void return type makes the new item one that yields a value.
            var item = CreateNewUserCodeItem((string)null, methodInfo.ReturnType != typeof(void));
            item.MethodInfo = methodInfo;
            this.InsertItem(item, false);

            // The list is refreshed from the record table before focusing, so the editor exists
            // for the new row.
            UpdateListFromRecordTable(true);
            if (currentDefaultEditor != null)
                currentDefaultEditor.Focus();
        }

        private UserCodeMethodInfo GetMethodSelectionFromUser(bool filterOnRepoArgs = false)
        {
            return MethodViewDialog.GetMethodSelectionFromUser(CurrentRecordTable.FileName, filterOnRepoArgs);
        }

        private void SetPlayButtonImages(RunContextInformation runContextInfo)
        {
            var imageDisabled = Images.Recording_RunDisabled110x35;
            var imageSelected = Images.Recording_RunOver110x35;
            var imageStandard = Images.Recording_RunInactive110x35;
            var runTooltip = "Ranorex_Recording_Run";

            // The checks run in order and later ones overwrite earlier ones, so
            // EndpointWithDebugger wins over Endpoint, which wins over LocalWithDebugger.
            if (runContextInfo.LocalWithDebugger)
            {
                imageDisabled = Images.Recording_RunWithDebuggerDisabled110x35;
                imageSelected = Images.Recording_RunWithDebuggerOver110x35;
                imageStandard = Images.Recording_RunWithDebuggerInactive110x35;
            }

            if (runContextInfo.Endpoint)
            {
                imageDisabled = Images.Recording_RunEndpointDisabled110x35;
                imageSelected = Images.Recording_RunEndpointOver110x35;
                imageStandard = Images.Recording_RunEndpointInactive110x35;
            }

            if (runContextInfo.EndpointWithDebugger)
            {
                imageDisabled = Images.Recording_RunEndpointWithDebuggerDisabled110x35;
                imageSelected = Images.Recording_RunEndpointWithDebuggerOver110x35;
                imageStandard = Images.Recording_RunEndpointWithDebuggerInactive110x35;
            }

            imageButtonPlay.ImageDisabled = imageDisabled;
            // Hover and selected states share one image; the tag always holds the same tooltip
            // resource key.
            imageButtonPlay.ImageHover = imageSelected;
            imageButtonPlay.ImageSelected = imageSelected;
            imageButtonPlay.ImageStandard = imageStandard;
            imageButtonPlay.Tag = runTooltip;
        }

        #endregion Methods

        #region Internal Handlers

        private void HandleColumnWidthChanged(object sender, ColumnWidthChangedEventArgs e)
        {
            // If setting the last column's width raises this event again, the second pass finds no
            // space left and changes nothing.
            EnsureLastColumnFillsAvailableSpace();
        }

        #endregion Internal Handlers

        private void EnsureLastColumnFillsAvailableSpace()
        {
            // Assumes at least one column; with none, indexing the last column throws.
            int totalColumnsWidth = 0;
            for (int i = 0; i < lvItems.Columns.Count; i++)
            {
                totalColumnsWidth += lvItems.Columns[i].Width;
            }

            var lastColumn = lvItems.Columns[lvItems.Columns.Count - 1];
            int availableSpace = lvItems.Width - totalColumnsWidth;
            // Only spare space is handed out, never taken back. A list 800 wide with columns 200,
            // 300 and 150 leaves 150, so the last column grows to 300; columns wider than the list
            // are left as they are.
            if (availableSpace > 0)
            {
                lastColumn.Width += availableSpace;
            }
        }

        #region Dispose BugFixing

        protected override void Dispose(bool disposing)
        {
            // PreDisposeCleanup runs only when the designer container exists, after that container
            // is disposed.
            if (disposing && (components != null))
            {
                components.Dispose();
                PreDisposeCleanup();
            }

            base.Dispose(disposing);

            // Cleanup runs after the base disposal on every explicit dispose, whether or not
            // components was set.
            if (disposing)
            {
                Cleanup();
            }
        }

        #endregion Dispose BugFixing
    }
}
