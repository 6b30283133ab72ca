/*
 * Keeps the repository tree, tool strip, context menu, property grid and screenshot box of the
 * editor in step with the repository view model and with the user's actions on the tree. Most
 * handlers pass their work to the view model and then call RaiseRepositoryChanged, which refreshes
 * the view. Selection is the shared state: GetSelectedEntries feeds the menu enable states, the
 * detail grid, the image box and the folder that new or pasted entries go into. UpdateAll rebuilds
 * or refreshes the tree model and restores the selection it had before, and SetButtonState and
 * SetSelectionMenuState then enable commands by read-only state and selection count.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Ranorex.Controls.Repository;
using Ranorex.Core;
using Ranorex.Core.Remote.Service;
using Ranorex.Core.Repository;

namespace Ranorex.Controls
{
	using KeyEventArgs = System.Windows.Forms.KeyEventArgs;

	public partial class RepositoryEditor
	{
		/// <summary>
		/// Button states are set before the first tree build, so commands start out disabled until
		/// a repository and a selection allow them.
		/// </summary>
		private void RepositoryEditor_Load(object sender, EventArgs e) {
			SetButtonState();
			SetSelectionMenuState(false);
			UpdateAll(true);
		}

		/// <summary>
		/// Reads the tree again from the repository; with <paramref name="rebuildModel"/> the tree model is created anew.
		/// </summary>
		private void UpdateAll(bool rebuildModel) {
			if (Repository == null)
				return;
			// The selection is read before the model is replaced, because a new model drops the
			// old nodes; it is selected again after EndUpdate.
			var selected = GetSelectedEntries();
			tvRepo.BeginUpdate();
			try {
				// A new model is built when asked, when none exists yet, or when the tree shows
				// some other model; otherwise the existing model is only redrawn.
				if (rebuildModel || repoTreeModel == null || tvRepo.Model != repoTreeModel) {
					repoTreeModel = new RepositoryTreeModel(Repository.RootFolder);
					tvRepo.Model = repoTreeModel;
				} else {
					tvRepo.FullUpdate();
				}
			} finally {
				// EndUpdate runs in finally so that an exception while building the model does not
				// leave the tree stuck in update mode.
				tvRepo.EndUpdate();
			}
			foreach (var entry in selected)
				SelectRepositoryItem(entry, true);
			SetImageBoxText();
		}

		/// <summary>
		/// Enables and shows the tool buttons as the editor's state allows.
		/// </summary>
		private void SetButtonState() {
			// A missing view model counts as read-only, so every edit button is disabled before a
			// repository is attached.
			var readOnly = ViewModel == null || ViewModel.IsReadOnly;
			toolStripButtonLoad.Visible = showLoad;
			toolStripButtonSave.Visible = showSave;
			toolStripButtonSaveAs.Visible = showSave;
			toolStripButtonSave.Enabled = !readOnly;
			toolStripButtonSaveAs.Enabled = ViewModel != null && ViewModel.IsRepoLoaded;
			toolStripDropDownButtonAddItem.Enabled = !readOnly;
			toolStripButtonTrack.Visible = showToolStripButtonTrack && !readOnly;
			// CanUndo and CanRedo are only read when readOnly is false, which also means ViewModel
			// is not null, so these lines cannot dereference a null view model.
			toolStripButtonUndo.Enabled = !readOnly && ViewModel.CanUndo;
			toolStripButtonRedo.Enabled = !readOnly && ViewModel.CanRedo;
			SetSelectionMenuState(tvRepo.SelectedNodes.Count > 0);
		}

		/// <summary>
		/// Enables the commands that work on the selected entries.
		/// </summary>
		private void SetSelectionMenuState(bool hasSelection) {
			var readOnly = ViewModel == null || ViewModel.IsReadOnly;
			// Commands that act on exactly one entry test entries.Count, while the others take the
			// hasSelection flag from the caller.
			var entries = GetSelectedEntries();
			toolStripButtonDel.Enabled = !readOnly && hasSelection;
			toolStripButtonCut.Enabled = !readOnly && hasSelection;
			toolStripButtonCopy.Enabled = hasSelection;
			toolStripButtonHighlight.Enabled = hasSelection;
			deleteToolStripMenuItem.Enabled = !readOnly && hasSelection;
			cutToolStripMenuItem.Enabled = !readOnly && hasSelection;
			copyToolStripMenuItem.Enabled = hasSelection;
			renameToolStripMenuItem.Enabled = !readOnly && entries.Count == 1;
			toolStripMenuItemConvertToFolder.Enabled = !readOnly && entries.Count == 1 && entries[0] is RepositoryItem;
			toolStripMenuItemGroupFolder.Enabled = !readOnly && entries.Count > 0;
			optimizeFolderPathToolStripMenuItem.Enabled = !readOnly && entries.Count == 1 && entries[0] is RootedRepositoryFolder;
			highlightElementToolStripMenuItem.Enabled = hasSelection;
			addScreenshotToolStripMenuItem.Enabled = !readOnly && entries.Count == 1;
		}

		/// <summary>
		/// Shows the screenshot of the only selected entry, else the reason why none is shown.
		/// </summary>
		private void SetImageBoxText() {
			var entries = GetSelectedEntries();
			// With exactly one entry that has a reference image the screenshot box is left alone;
			// otherwise it shows a text, and the last argument is true only when one entry is
			// selected and the editor can be edited.
			if (entries.Count == 1 && entries[0].HasReferenceImage)
				return;
			itemImageBox.SetNoImageMessage(
				entries.Count == 1 ? "No screenshot" : "Select one item to see its screenshot", null, entries.Count == 1 && !IsReadOnly);
		}

		/// <summary>
		/// A reload rebuilds the model from scratch, unlike a repository change, which only
		/// refreshes it.
		/// </summary>
		private void OnRepositoryReloaded() {
			UpdateAll(true);
			SetButtonState();
			RepositoryReloaded?.Invoke(this, EventArgs.Empty);
		}

		private void ViewModelRepositoryChanged(object sender, RepositoryChangedEventArgs e) {
			// Repository changes can be raised off the UI thread; BeginInvoke queues this same
			// handler onto the UI thread and returns without waiting for it.
			if (InvokeRequired) {
				BeginInvoke(new EventHandler<RepositoryChangedEventArgs>(ViewModelRepositoryChanged), sender, e);
				return;
			}
			UpdateAll(false);
			SetButtonState();
			RepositoryChanged?.Invoke(this, e);
		}

		/// <summary>
		/// The factory receives the target folder and may return null, which AfterNewEntry ignores.
		/// </summary>
		private void CreateNewFolder<T>(Func<RepositoryFolder, T> create) where T : RepositoryFolder {
			var folder = create(GetTargetFolder());
			AfterNewEntry(folder);
		}

		private void CreateNewItem() {
			var item = ViewModel.CreateNewItem(GetTargetFolder());
			AfterNewEntry(item);
		}

		private RepositoryFolder GetTargetFolder() {
			// Without a selection, new entries go into the repository's root folder.
			return GetFolderFromSelectedNode(out _) ?? Repository.RootFolder;
		}

		/// <summary>
		/// The folder of the selected node: the node itself when it is a folder (index -1), else its
		/// parent folder and the node's index in it; null and -1 without a selection.
		/// </summary>
		private RepositoryFolder GetFolderFromSelectedNode(out int index) {
			index = -1;
			var entries = GetSelectedEntries();
			if (entries.Count == 0)
				return null;
			// Only the first selected entry counts, so with several selected the folder comes from
			// whichever entry is listed first.
			if (entries[0] is RepositoryFolder folder)
				return folder;
			var parent = entries[0].ParentFolder;
			if (parent != null)
				index = parent.Children.IndexOf(entries[0]);
			return parent;
		}

		/// <summary>
		/// A null entry, for instance when the view model created nothing, changes nothing;
		/// otherwise the change is raised, the new entry is selected and its name is opened for
		/// editing.
		/// </summary>
		private void AfterNewEntry(RepositoryEntry entry) {
			if (entry == null)
				return;
			RaiseRepositoryChanged(true, true);
			SelectRepositoryItem(entry, false);
			BeginEditSelectedNodeName();
		}

		private void node_LabelChanged(object sender, EventArgs e) {
			RaiseRepositoryChanged(false, true);
		}

		private void nodeTextBoxComment_LabelChanged(object sender, EventArgs e) {
			RaiseRepositoryChanged(false, true);
		}

		private void SetDetailGrid(PropertyGrid grid) {
			// The handler moves from the old grid to the new one, so at most one grid reports
			// value changes to this editor.
			if (grid == itemDetailGrid)
				return;
			if (itemDetailGrid != null)
				itemDetailGrid.PropertyValueChanged -= itemDetailGrid_PropertyValueChanged;
			itemDetailGrid = grid;
			if (itemDetailGrid != null)
				itemDetailGrid.PropertyValueChanged += itemDetailGrid_PropertyValueChanged;
		}

		private void UpdateDetailGrid() {
			// Unlike tvRepo_SelectionChanged, this does not check for a null grid.
			itemDetailGrid.SelectedObjects = GetSelectedEntries().Cast<object>().ToArray();
		}

		private void itemDetailGrid_PropertyValueChanged(object sender, PropertyValueChangedEventArgs e) {
			OnPropertyValueChanged(e);
		}

		private void OnRepositorySaved(ElementRepository repository, bool hasValidStream) {
			RepositorySaved?.Invoke(this, new SavingRepositoryEventArgs(repository, hasValidStream));
		}

		/// <summary>
		/// Runs after disposal: leaves the shared view model and the remote root notifications.
		/// </summary>
		private void Cleanup() {
			RemotePluginService.Instance.ActiveRootChanged.Unsubscribe(RootChanged);
			UnsubscribeFromViewModel(viewModel);
			RepositoryViewModelService.Instance.DeregisterViewModel(viewModel, this);
		}

		private void UpdateOnPropertyValueChanged() {
			// The tree is refreshed without a rebuild, so a property edit keeps the current
			// selection and expanded nodes.
			UpdateAll(false);
			RaiseRepositoryChanged(false, true);
		}

		#region tree events
		private void tvRepo_SelectionChanged(object sender, EventArgs e) {
			var entries = GetSelectedEntries();
			SetSelectionMenuState(entries.Count > 0);
			if (itemDetailGrid != null)
				itemDetailGrid.SelectedObjects = entries.Cast<object>().ToArray();
			// The image box and the SelectionChanged path only receive an entry when exactly one
			// is selected; with none or several they get null.
			itemImageBox.RepoRefEntry = entries.Count == 1 ? entries[0] : null;
			SetImageBoxText();
			var item = entries.Count == 1 ? entries[0] : null;
			// The events fire in this order: path, then entries, then objects, and the highlighter
			// follows only when the highlight toggle is on.
			SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(item != null ? item.AbsolutePath.ToString() : null));
			SelectedEntriesChanged?.Invoke(this, EventArgs.Empty);
			SelectedObjectsChanged?.Invoke();
			if (toolStripButtonHighlight.Checked)
				HighlightSelectedElement();
		}

		private void tvRepo_NodeMouseDoubleClick(object sender, TreeNodeAdvMouseEventArgs e) {
			if (!IsReadOnly && e.Node != null && TryGetRepositoryEntry(e.Node) != null)
				BeginEditSelectedNodeName();
		}

		private void tvRepo_KeyDown(object sender, KeyEventArgs e) {
			// Delete asks before removing and F2 starts renaming; both are ignored in read-only
			// mode, and Handled stops the tree from processing the key too.
			if (e.KeyCode == Keys.Delete && !IsReadOnly) {
				DeleteSelectedNodes(true);
				e.Handled = true;
			} else if (e.KeyCode == Keys.F2 && !IsReadOnly) {
				BeginEditSelectedNodeName();
				e.Handled = true;
			}
		}

		private void tvRepo_Leave(object sender, EventArgs e) {
			HideHighlighter();
		}

		private void tvRepo_Resize(object sender, EventArgs e) {
			UpdateSplitDistances();
		}

		private void tvRepo_Expanding(object sender, TreeViewAdvEventArgs e) {
			// The wait cursor covers the time needed to expand large folders.
			Cursor.Current = Cursors.WaitCursor;
		}

		private void tvRepo_Collapsing(object sender, TreeViewAdvEventArgs e) {
			HideHighlighter();
		}

		private void tvRepo_ItemDrag(object sender, ItemDragEventArgs e) {
			if (IsReadOnly)
				return;
			var entries = GetSelectedEntries();
			// The drag data is built by the view model from all selected entries, and the drop may
			// copy or move them.
			if (entries.Count > 0)
				DoDragDrop(ViewModel.CreateRepoClipboardObject(entries), DragDropEffects.Move | DragDropEffects.Copy);
		}

		private void tvRepo_DragEnter(object sender, DragEventArgs e) {
			// DragEnter reuses the DragOver check so the drop effect is right from the moment the
			// cursor enters the tree.
			tvRepo_DragOver(sender, e);
		}

		private void tvRepo_DragOver(object sender, DragEventArgs e) {
			// The view model's drop effect is cast through int, so its numeric values must match
			// those of DragDropEffects.
			e.Effect = IsReadOnly ? DragDropEffects.None : (DragDropEffects)(int)ViewModel.GetDropEffect(CreateDropData(tvRepo.DropPosition, e));
		}

		private void tvRepo_DragDrop(object sender, DragEventArgs e) {
			if (IsReadOnly)
				return;
			RepositoryEntry newItem;
			// The change is raised only when the view model reports a successful drop, and a newly
			// created entry is then selected.
			if (ViewModel.Drop(CreateDropData(tvRepo.DropPosition, e), out newItem)) {
				RaiseRepositoryChanged(true, true);
				if (newItem != null)
					SelectRepositoryItem(newItem, false);
			}
		}
		#endregion

		#region tool strip and context menu
		private void toolStrip1_ItemClicked(object sender, ToolStripItemClickedEventArgs e) {
			HideHighlighter();
		}

		private void toolStripButtonLoad_Click(object sender, EventArgs e) {
			LoadRepositoryHandler();
		}

		private void LoadRepositoryHandler() {
			// Loading only goes on when the dirty check allows it, so unsaved edits are not
			// dropped without asking.
			if (CheckDirtyAndShowSaveDialog())
				LoadRepositoryFromDialog();
		}

		private void toolStripButtonSave_Click(object sender, EventArgs e) {
			SaveRepositoryFile(false, true);
		}

		private void toolStripButtonSaveAs_Click(object sender, EventArgs e) {
			SaveRepositoryFile(true, true);
		}

		private void toolStripButtonDel_Click(object sender, EventArgs e) {
			DeleteSelectedNodes(true);
		}

		/// <summary>
		/// Deletes the selected entries; with <paramref name="shouldWarn"/> the view model asks first.
		/// </summary>
		private void DeleteSelectedNodes(bool shouldWarn) {
			// Tags that are not repository nodes are filtered out, and with nothing left the
			// method does nothing.
			var nodes = tvRepo.SelectedNodes.Select(n => n.Tag).OfType<IRepositoryNode>().ToList();
			if (nodes.Count == 0)
				return;
			// The change is raised only when the view model actually deleted at least one node, so
			// cancelling the warning leaves the repository untouched.
			if (ViewModel.DeleteNodes(nodes, shouldWarn).Count > 0)
				RaiseRepositoryChanged(true, true);
		}

		private void toolStripButtonHighlight_CheckedChanged(object sender, EventArgs e) {
			if (toolStripButtonHighlight.Checked)
				HighlightSelectedElement();
			else
				HideHighlighter();
		}

		private void toolStripButtonProperties_CheckedChanged(object sender, EventArgs e) {
			isDetailGridVisible = toolStripButtonProperties.Checked;
			// The properties button and the screenshot menu entry both drive Panel2Collapsed.
			splitContainer.Panel2Collapsed = !isDetailGridVisible;
		}

		private void propertiesToolStripMenuItem_Click(object sender, EventArgs e) {
			toolStripButtonProperties.Checked = true;
		}

		private void highlightElementToolStripMenuItem_Click(object sender, EventArgs e) {
			HighlightSelectedElement();
		}

		private void optimizeFolderPathToolStripMenuItem_Click(object sender, EventArgs e) {
			// The menu item is only enabled for a single rooted folder, and this cast checks that
			// again.
			var folder = GetSelectedEntries().FirstOrDefault() as RootedRepositoryFolder;
			if (folder == null)
				return;
			ViewModel.OptimizeBasePath(folder);
			RaiseRepositoryChanged(true, true);
		}

		private void toolStripMenuItemConvertToFolder_Click(object sender, EventArgs e) {
			var item = GetSelectedEntries().FirstOrDefault() as RepositoryItem;
			if (item == null)
				return;
			AfterNewEntry(ViewModel.ConvertToFolder(item));
		}

		private void toolStripMenuItemGroupFolder_Click(object sender, EventArgs e) {
			var entries = GetSelectedEntries();
			if (entries.Count == 0)
				return;
			// Entries sharing one parent are grouped inside it; with several parents the new
			// folder goes to the root. For example, two items in folder A give A, but one in A and
			// one in B give the root.
			var parents = entries.Select(entry => entry.ParentFolder).Distinct().ToList();
			var sharedParent = parents.Count == 1 ? parents[0] : Repository.RootFolder;
			AfterNewEntry(ViewModel.CreateNewGroupFolder(entries, sharedParent));
		}

		private void addScreenshotToolStripMenuItem_Click(object sender, EventArgs e) {
			itemImageBox_RequestUpdateImage(sender, e);
		}

		private void expandAllToolStripMenuItem_Click(object sender, EventArgs e) {
			// Without a selected node the whole tree is expanded from its root.
			var node = tvRepo.SelectedNode ?? tvRepo.Root;
			node.ExpandAll();
		}

		private void collapseAllToolStripMenuItem_Click(object sender, EventArgs e) {
			var node = tvRepo.SelectedNode ?? tvRepo.Root;
			node.CollapseAll();
		}

		private void contextMenuStrip_Opening(object sender, CancelEventArgs e) {
			// The menu states are recomputed each time the menu opens, since the selection or
			// read-only state may have changed since the last refresh.
			SetSelectionMenuState(tvRepo.SelectedNodes.Count > 0);
			pasteToolStripMenuItem.Enabled = !IsReadOnly;
		}

		private void toolStripSplitButtonGenCode_DropDownOpening(object sender, EventArgs e) {
			// Code generation is offered only when the root folder has at least one child.
			var hasItems = Repository != null && Repository.RootFolder.Children.Count > 0;
			toolStripMenuItemGenCSharp.Enabled = hasItems;
			toolStripMenuItemGenVB.Enabled = hasItems;
		}

		private void toolStripMenuItemGenCSharp_Click(object sender, EventArgs e) {
			SaveGeneratedCode(CodeGenLanguage.CSharp, ".cs");
		}

		private void toolStripMenuItemGenVB_Click(object sender, EventArgs e) {
			SaveGeneratedCode(CodeGenLanguage.VBNet, ".vb");
		}

		private void SaveGeneratedCode(CodeGenLanguage language, string fileExt) {
			using (var saveDialog = new SaveFileDialog {
				       Filter = "Repository source code file (*" + fileExt + ")|*" + fileExt,
				       FileName = Repository.Name + fileExt,
				       DefaultExt = fileExt.Substring(1),
				       RestoreDirectory = true
			       }) {
				if (saveDialog.ShowDialog(this) == DialogResult.OK)
					File.WriteAllText(saveDialog.FileName, Repository.CreateCodeWithClass(language, false, false));
			}
		}
		#endregion
	}
}
