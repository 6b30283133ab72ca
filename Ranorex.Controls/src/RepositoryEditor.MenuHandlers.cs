/*
 * Handles the remaining menu, tool strip and tracker actions of the editor: undo and redo, cut,
 * copy and paste through the clipboard, adding folders and items with a telemetry event, switching
 * to an embedded repository, and picking a screen element with a tracker control. The tracker path
 * minimises nothing itself but restores the remembered window state, captures the element with a
 * screenshot and drops it into the tree through PerformDrop. Column widths, column visibility and
 * the screenshot panel are saved to the configuration on each change and read back by
 * LoadColumnSettings, which sets updatingColumns so its own assignments do not trigger saves.
 * Dispose ends with Cleanup, which detaches the editor from the shared view model and the remote
 * root notifications.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using System.ComponentModel;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Ranorex.Controls.Properties;
using Ranorex.Controls.Repository;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using Ranorex.Core.Data;
using static Ranorex.Core.Configuration;
using Ranorex.Core.Injection;
using Ranorex.Core.Repository;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;
using RxPath = Ranorex.Core.RxPath;

using Ranorex.Core.Remote;
using Ranorex.Core.Remote.Service;
using Diag = System.Diagnostics;
using static Ranorex.Core.RxTelemetry;
using Win32 = Ranorex.Core.WinApi.Win32;

namespace Ranorex.Controls
{
    using DateTime = System.DateTime;
    public partial class RepositoryEditor : UserControl, IEntriesSelectable, Ranorex.Core.IReadOnlyCapable, Infrastructure.IHasPropertyContent
    {
        #region Public members

        private void saveScreenshotToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Only an image node that has a screenshot can be saved; any other selection does
            // nothing.
            if (tvRepo.SelectedNode?.Tag is RepoImageNode selImageNode &&
                selImageNode.ScreenshotImage != null)
            {
                ControlsUtil.SaveImageWithDialog(this, selImageNode.ScreenshotImage.Image, null, true);
            }
        }
        #endregion

        #region UI Event Handlers

        private void toolStripButtonUndo_Click(object sender, System.EventArgs e)
        {
            // The CanUndo check repeats the button state, so a click that arrives after the state
            // changed does nothing.
            if (ViewModel.CanUndo)
            {
                ViewModel.Undo();
                UpdateDataBindingPadView();
            }
        }

        private void toolStripButtonRedo_Click(object sender, System.EventArgs e)
        {
            if (ViewModel.CanRedo)
            {
                ViewModel.Redo();
                UpdateDataBindingPadView();
            }
        }

        private void toolStripButtonCut_Click(object sender, EventArgs e)
        {
            CutSelectedNodes();
        }

        private void CutSelectedNodes()
        {
            // Checking the button's Enabled state applies the read-only and selection rules to the
            // menu and keyboard paths as well.
            if (!toolStripButtonCut.Enabled)
                return;

            try
            {
                // Copying happens first and deletion second, without a warning, so the clipboard
                // holds the entries before they are removed; an exception from either step is
                // reported in a message box.
                ViewModel.CopyNodesToClipboard(tvRepo.SelectedNodes.Select(n => n.Tag).Cast<IRepositoryNode>().ToList());

                DeleteSelectedNodes(false);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Cut selected nodes failed: " + ex, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void toolStripButtonCopy_Click(object sender, EventArgs e)
        {
            if (!toolStripButtonCopy.Enabled)
                return;

            try
            {
                ViewModel.CopyNodesToClipboard(tvRepo.SelectedNodes.Select(n => n.Tag).Cast<IRepositoryNode>().ToList());
                // Copy does not change the selection, so the menu is simply enabled for a
                // selection again.
                SetSelectionMenuState(true);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Copy to clipboard failed: " + ex, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void toolStripButtonPaste_Click(object sender, System.EventArgs e)
        {
            if (!toolStripButtonPaste.Enabled)
                return;
            if (IsReadOnly) return;

            try
            {
                // With nothing selected the target is the root folder and index stays -1.
                RepositoryFolder folder = GetFolderFromSelectedNode(out int index) ??
                                          Repository.RootFolder;

                if (folder is not null &&
                    Libs.IO.ClipboardUtil.TryClipboardGetData(ClipboardFormatXml) is string repoData &&
                    !string.IsNullOrEmpty(repoData))
                ViewModel.PasteRepositoryEntriesFromClipboard(repoData,
                                                              folder,
                                                              index == -1 ? folder.Children.Count : index + 1);
                // Image pasting runs whether or not entries were pasted, and needs exactly one
                // selected entry to take the images.
                List<RepositoryEntry> selEntries = GetSelectedEntries();
                if (selEntries.Count == 1)
                {
                    RepositoryEntry re = selEntries[0];
                    List<KeyValuePair<string, CompressedImage>> data = Libs.IO.ClipboardUtil.TryClipboardGetData(ClipboardFormatImages) as List<KeyValuePair<string, CompressedImage>>;
                    if (data != null)
                    {
                        foreach (KeyValuePair<string, CompressedImage> pair in data)
                        {
                            // Each image is cloned before appending, so the entry owns its own
                            // copy rather than the object taken from the clipboard.
                            CompressedImage img = pair.Value.Clone();
                            re.AppendImage(pair.Key, img, true);
                        }
                        RaiseRepositoryChanged(true, true);
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Paste from clipboard failed: " + ex, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void nodeTextBoxLabel_DrawText(object sender, Aga.Controls.Tree.NodeControls.DrawEventArgs e)
        {
            // Search highlighting runs first and the selection colour next, so the error colour
            // and folder font set below take precedence.
            search.OnDrawNodeText(e);
            ControlsUtil.DrawTextSelectionColor(e);
            RepoTreeNode repoTreeNode = e.Node.Tag as RepoTreeNode;
            // Nodes flagged for the error provider are drawn dark red unless selected, which keeps
            // the selected row readable.
            if (repoTreeNode != null && repoTreeNode.ShowErrorProvider && !e.Node.IsSelected)
                e.TextColor = WinFormsThemeManager.DarkRed.Color;
            if (repoTreeNode != null && repoTreeNode.Tag is RootedRepositoryFolder && e.Control == nodeTextBoxLabel)
                e.Font = folderFont;
        }

        private void toolStripButtonVars_Click(object sender, System.EventArgs e)
        {
            OpenVariableStore();
        }

        private void OpenVariableStore()
        {
            VariableStore vs = this.Repository?.VariableStore;
            // Without a repository or variable store nothing opens; the change is raised only when
            // the dialog closes with OK.
            if (vs != null)
            {
                var edit = new VariableStoreEditorForm(vs, null);
                var res = edit.ShowDialog(this);
                if (res == DialogResult.OK)
                {
                    RaiseRepositoryChanged();
                    UpdateDataBindingPadView();
                }
            }
        }

        private void tvRepo_NodeMouseClick(object sender, Aga.Controls.Tree.TreeNodeAdvMouseEventArgs e)
        {
            RepoTreeNode repoTreeNode = e.Node.Tag as RepoTreeNode;
            // A right click in the path column of a rooted folder or item ends any edit in
            // progress, selects the clicked node and opens its path for editing.
            if (e.Button == MouseButtons.Right && e.Control == nodeTextBoxPath && repoTreeNode != null &&
                (repoTreeNode.Tag is RootedRepositoryFolder || repoTreeNode.Tag is RepositoryItem))
            {
                nodeTextBoxPath.EndEdit(false);
                tvRepo.SelectedNode = e.Node;
                nodeTextBoxPath.BeginEdit();
            }
            if (e.Button == MouseButtons.Left && e.Control == nodeIconEditInSpy && repoTreeNode is not null)
            {
                // A click on the spy icon that comes within a Duration of 300 after the last
                // single selection does not open the spy.
                if (DateTime.Now - lastSingleSelectionTime > new Duration(300))
                    BeginEditInSpy(repoTreeNode.Tag as RepositoryEntry);
            }
        }

        private void toolStripButtonCleanUp_Click(object sender, System.EventArgs e)
        {
            RemoveUnusedRepositoryItems?.Invoke(this, EventArgs.Empty);
        }

        private void toolStripMenuItemAddAppFolder_Click(object sender, EventArgs e)
        {
            // Each add command records the kind of entry and whether the context menu or the
            // toolbar was used, then runs the same creation path as its twin.
            Client.Track(RxTelemetry.Events.AddRepoItem.Event(RxTelemetry.Events.AddRepoItem.Type.AppFolder, RxTelemetry.Events.AddRepoItem.Trigger.ContextMenu));
            CreateNewFolder(ViewModel.CreateNewAppFolder);
        }

        private void toolStripMenuItemAddRootedFolder_Click(object sender, EventArgs e)
        {
            Client.Track(RxTelemetry.Events.AddRepoItem.Event(RxTelemetry.Events.AddRepoItem.Type.RootedFolder, RxTelemetry.Events.AddRepoItem.Trigger.ContextMenu));
            CreateNewFolder(ViewModel.CreateNewRootedFolder);
        }

        private void toolStripMenuItemAddSimpleFolder_Click(object sender, EventArgs e)
        {
            Client.Track(RxTelemetry.Events.AddRepoItem.Event(RxTelemetry.Events.AddRepoItem.Type.SimpleFolder, RxTelemetry.Events.AddRepoItem.Trigger.ContextMenu));
            CreateNewFolder(ViewModel.CreateNewFolder);
        }

        private void toolStripMenuItemAddItem_Click(object sender, EventArgs e)
        {
            Client.Track(RxTelemetry.Events.AddRepoItem.Event(RxTelemetry.Events.AddRepoItem.Type.RepoItem, RxTelemetry.Events.AddRepoItem.Trigger.ContextMenu));
            CreateNewItem();
        }

        private void menuItemAddAppFolder_Click(object sender, EventArgs e)
        {
            Client.Track(RxTelemetry.Events.AddRepoItem.Event(RxTelemetry.Events.AddRepoItem.Type.AppFolder, RxTelemetry.Events.AddRepoItem.Trigger.Toolbar));
            CreateNewFolder(ViewModel.CreateNewAppFolder);
        }

        private void menuItemAddRootedFolder_Click(object sender, EventArgs e)
        {
            Client.Track(RxTelemetry.Events.AddRepoItem.Event(RxTelemetry.Events.AddRepoItem.Type.RootedFolder, RxTelemetry.Events.AddRepoItem.Trigger.Toolbar));
            CreateNewFolder(ViewModel.CreateNewRootedFolder);
        }

        private void menuItemAddSimpleFolder_Click(object sender, EventArgs e)
        {
            Client.Track(RxTelemetry.Events.AddRepoItem.Event(RxTelemetry.Events.AddRepoItem.Type.SimpleFolder, RxTelemetry.Events.AddRepoItem.Trigger.Toolbar));
            CreateNewFolder(ViewModel.CreateNewFolder);
        }

        private void menuItemAddItem_Click(object sender, EventArgs e)
        {
            Client.Track(RxTelemetry.Events.AddRepoItem.Event(RxTelemetry.Events.AddRepoItem.Type.RepoItem, RxTelemetry.Events.AddRepoItem.Trigger.Toolbar));
            CreateNewItem();
        }

        private void toolStripDropDownButtonAddItem_Click(object sender, EventArgs e)
        {
            toolStripDropDownButtonAddItem.ShowDropDown();
        }

        private void repoSelectionOpenFileMenuItem_Click(object sender, System.EventArgs e)
        {
            Client.Track(RxTelemetry.Events.SwitchAssignedRepository.Event(RxTelemetry.Events.SwitchAssignedRepository.Trigger.OpenFromDisk));
            LoadRepositoryHandler();
        }

        private void repoSelectionEmbedMenuItem_Click(object sender, System.EventArgs e)
        {
            Client.Track(RxTelemetry.Events.SwitchAssignedRepository.Event(RxTelemetry.Events.SwitchAssignedRepository.Trigger.EmbedRepository));
            // Embedding is only possible in stand-alone mode; in other modes the click only
            // records the event.
            if (HostMode == HostMode.StandAlone)
            {
                if (File.Exists(Repository.FileName))
                {
                    CloneAndLoadEmbeddedRepository(null);
                }
                else
                {
                    // When the repository file is missing the user chooses: Yes loads a repository
                    // through the dialog, No embeds the current one anyway, and Cancel does
                    // nothing.
                    DialogResult res = MessageBox.Show(string.Format(Resources.RepositoryEditorToEmbedNotExists1A, Path.GetFileName(Repository.FileName)),
                        Resources.RanorexRepositoryLabel,
                        MessageBoxButtons.YesNoCancel,
                        MessageBoxIcon.Question);

                    if (res == DialogResult.Yes)
                    {
                        LoadRepositoryFromDialog();
                    }
                    else if (res == DialogResult.No)
                    {
                        CloneAndLoadEmbeddedRepository(null);
                    }
                }
            }
        }

        private void repoSelectionDropDown_TextChanged(object sender, System.EventArgs e)
        {
            int maxTextLength = 34;
            // Long texts are cut from the front to keep the end. For example, a 50-character text
            // keeps its last 30 characters, and with the four-character prefix the result is 34
            // characters long.
            if (this.repoSelectionDropDown.Text.Length > maxTextLength)
            {
                const string ELLIPSIS = "../.";
                string text = this.repoSelectionDropDown.Text.Substring(this.repoSelectionDropDown.Text.Length - maxTextLength + ELLIPSIS.Length);

                // Setting Text raises this handler again, but the new text is not longer than 34
                // characters, so the second call changes nothing.
                this.repoSelectionDropDown.Text = ELLIPSIS + text;
                this.tvRepo.PerformLayout();
            }
        }

        private void toolStripMenuItemPathEditor_Click(object sender, EventArgs e)
        {
            var selEntries = GetSelectedEntries();
            // The spy opens only for a single entry that has an absolute path.
            if (selEntries.Count == 1 && selEntries[0].AbsolutePath != (RxPath)null)
            {
                BeginEditInSpy(selEntries[0]);
            }
        }

        private void cutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CutSelectedNodes();
        }

        private void copyToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            toolStripButtonCopy_Click(sender, e);
        }

        private void pasteToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            toolStripButtonPaste_Click(sender, e);
        }

        private void deleteToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            toolStripButtonDel_Click(sender, e);
        }

        private void renameToolStripMenuItem_Click(object sender, EventArgs e)
        {
            BeginEditSelectedNodeName();
        }

        private void repoTracker_InternalStatusChanged(object sender, EventArgs e)
        {
            // The Disabled state marks the end of tracking; an element picked by then is captured
            // and dropped into the tree, otherwise the window is only restored.
            if (repoTracker.CurrentState == TrackerCheckBox.TrackerState.Disabled)
            {
                if (repoTracker.CurrentElement != null)
                {
                    ElementInfo ei = ElementInfo.Create(repoTracker.CurrentElement, false, true, "RepoTracker");

                    Bitmap img;
                    // The screenshot takes the element with its surrounding area, framed with the
                    // reference image border colour and alpha.
                    Imaging.CaptureDesktopImagesWithSurroundingArea(repoTracker.CurrentElement, null, System.Drawing.Color.Empty,
                        ControlsUtil.RepoRefImageBorderColor, ControlsUtil.RepoRefImageAlpha, out img);
                    ei.ReferenceImage = img;

                    // Restore window now, then wait for the UI to refresh so the drop lands on a visible window
                    HostWindowProvider.WindowState = trackerWindowState;
                    Application.DoEvents();

                    using (new Ranorex.Core.Util.CursorContext(Cursors.WaitCursor))
                    {
                        PerformDrop(ei, true, false);
                    }
                }
                else
                {
                    HostWindowProvider.WindowState = trackerWindowState;
                }
                // Both paths bring the host window back to the front once tracking ends.
                Win32.BringToForeground(HostWindowProvider.Handle);
            }
        }
        private void toolStripButtonTrack_Click(object sender, EventArgs e)
        {
            StartTracking();
        }

        /// <summary>
        /// The tracker is created once with zero size, so it works without being shown; its
        /// handlers are attached only at that point, while Parent is set again on each call.
        /// </summary>
        private TrackerCheckBox GetOrCreateRepoTracker()
        {
            if (repoTracker == null)
            {
                repoTracker = new TrackerCheckBox
                {
                    StopAfterClick = true,
                    Size = new Size(0, 0)
                };
                repoTracker.InternalStatusChanged += new EventHandler(repoTracker_InternalStatusChanged);
                repoTracker.InstantTrackingStarting += repoTracker_InstantTrackingStarting;
            }
            repoTracker.Parent = this.Parent;

            return repoTracker;
        }

        private void repoTracker_InstantTrackingStarting(object sender, CancelEventArgs e)
        {
            // Tracking starts from the element engine's root element each time.
            repoTracker.CurrentRoot = ElementEngine.Instance.RootElement;
        }

        private void tvRepo_ClientSizeChanged(object sender, EventArgs e)
        {
            // Only non-minimised states are remembered, so restoring after tracking never leaves
            // the window minimised.
            if (HostWindowProvider != null &&
                HostWindowProvider.WindowState != FormWindowState.Minimized)
                trackerWindowState = HostWindowProvider.WindowState;
        }

        private void tvRepo_ColumnWidthChanged(object sender, TreeColumnEventArgs e)
        {
            UpdateSplitDistances();
            SaveColumnSettings();
        }

        private void toolStripMenuItemShowCommentCol_Checked(object sender, System.EventArgs e)
        {
            // Column indexes follow the configuration keys: 0 name, 1 path, 2 comment.
            tvRepo.Columns[2].IsVisible = toolStripMenuItemShowCommentCol.Checked;
            UpdateSplitDistances();
            SaveColumnSettings();
        }
        private void toolStripMenuItemShowPathCol_Checked(object sender, System.EventArgs e)
        {
            tvRepo.Columns[1].IsVisible = toolStripMenuItemShowPathCol.Checked;
            UpdateSplitDistances();
            SaveColumnSettings();
        }

        private void toolStripMenuItemShowScreenshots_CheckedChanged(object sender, EventArgs e)
        {
            // The splitter distance is saved before the panel collapses so that
            // UpdateSplitDistances can restore it when the panel reappears.
            if (!toolStripMenuItemShowScreenshots.Checked) //screenshot view gets closed, track split distance
                prevSplitDist = splitContainer.SplitterDistance;
            splitContainer.Panel2Collapsed = !toolStripMenuItemShowScreenshots.Checked;
            // In stand-alone mode the properties button follows the screenshot entry, since both
            // control the same panel.
            if (HostMode == HostMode.StandAlone && toolStripButtonProperties.Checked != toolStripMenuItemShowScreenshots.Checked)
                toolStripButtonProperties.Checked = toolStripMenuItemShowScreenshots.Checked;

            UpdateSplitDistances();
            SaveColumnSettings();
        }

        private void UpdateSplitDistances()
        {
            if (toolStripMenuItemShowScreenshots.Checked)
            {
                bool calcNewDistance = false;
                try
                {
                    // A prevSplitDist of -1 means no distance has been saved; a saved value that
                    // the container rejects also leads to a new calculation.
                    if (prevSplitDist != -1)
                        splitContainer.SplitterDistance = prevSplitDist;
                    else
                        calcNewDistance = true;
                }
                catch
                {
                    calcNewDistance = true;
                }

                if (calcNewDistance)
                {
                    // The new distance is 30 plus the widths of the visible columns, capped at 150
                    // less than the container width. For example, visible columns of 200 and 150
                    // in a 600-wide container give min(450, 380) = 380.
                    int width = 30;
                    foreach (TreeColumn col in tvRepo.Columns)
                        width += col.IsVisible ? col.Width : 0;

                    splitContainer.SplitterDistance = Math.Min(splitContainer.Width - 150, width);
                }
            }
        }

        private void SaveColumnSettings()
        {
            // Skipped while LoadColumnSettings runs, since its column and check-box assignments
            // raise handlers that call this method.
            if (updatingColumns)
                return;
            Configuration.Current["repository.ui.name.width"] = tvRepo.Columns[0].Width;
            Configuration.Current["repository.ui.path.width"] = tvRepo.Columns[1].Width;
            Configuration.Current["repository.ui.comment.width"] = tvRepo.Columns[2].Width;
            Configuration.Current["repository.ui.path.visible"] = tvRepo.Columns[1].IsVisible;
            Configuration.Current["repository.ui.comment.visible"] = tvRepo.Columns[2].IsVisible;
            Configuration.Current["repository.ui.screenshot.visible"] = !splitContainer.Panel2Collapsed;
            //add to worker
            saveSettingsWorker.Do(() => Configuration.Current.TrySaveToUserSettings());
        }

        private void LoadColumnSettings()
        {
            // The flag stays set until all controls are updated; setting the check boxes raises
            // their handlers, which then skip saving.
            updatingColumns = true;
            tvRepo.Columns[0].Width = Configuration.Current.Get<int>("repository.ui.name.width");
            tvRepo.Columns[1].Width = Configuration.Current.Get<int>("repository.ui.path.width");
            tvRepo.Columns[2].Width = Configuration.Current.Get<int>("repository.ui.comment.width");
            tvRepo.Columns[1].IsVisible = Configuration.Current.Get<bool>("repository.ui.path.visible");
            tvRepo.Columns[2].IsVisible = Configuration.Current.Get<bool>("repository.ui.comment.visible");

            splitContainer.Panel2Collapsed = !Configuration.Current.Get<bool>("repository.ui.screenshot.visible");
            toolStripMenuItemShowPathCol.Checked = tvRepo.Columns[1].IsVisible;
            toolStripMenuItemShowCommentCol.Checked = tvRepo.Columns[2].IsVisible;
            toolStripMenuItemShowScreenshots.Checked = !splitContainer.Panel2Collapsed;
            updatingColumns = false;
        }


        private void tvRepo_RowDraw(object sender, Aga.Controls.Tree.TreeViewRowDrawEventArgs e)
        {
            RepoTreeNode repoTreeNode = e.Node.Tag as RepoTreeNode;

            // Application folders get a background band across the full row, widened by the
            // horizontal scroll offset so it reaches past the visible edge.
            if (repoTreeNode != null && repoTreeNode.Entry is RepositoryAppFolder)
            {
                Rectangle rc = e.RowRect;
                rc.Width = tvRepo.Width + tvRepo.OffsetX;
                e.Graphics.FillRectangle(folderBrush, rc);
            }

            // Draw a gridline on the bottom of each row
            ControlsUtil.DrawGridLinesInTreeView(e, tvRepo, ClientRectangle.Width);
        }

        private void clearErrorToolStripMenuItem_Click(object sender, System.EventArgs e)
        {
            ClearReportErrorInfos();
        }

        private void RootChanged(object sender, EventArgs e)
        {
            // Tracking is turned off while the active root is remote and turned on again when it
            // is local.
            toolStripButtonTrack.Enabled = !RemotePluginService.Instance.IsCurrentRootARemote;
        }

        #endregion

        #region Protected members

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Cleanup runs after the base disposal on every call, whether or not disposing is
                // true.
                components?.Dispose();
            }
            base.Dispose(disposing);
            Cleanup();
        }
        #endregion
    }
}
