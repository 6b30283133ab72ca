using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Collections.Generic;
using System.Linq;

using WinApi = Ranorex.Core.WinApi;
using Ranorex.Core;
using Ranorex.Core.Injection;
using Ranorex.Core.Repository;
using static Ranorex.Core.Util;
using Ranorex.Controls.Data.ViewModels;
using Ranorex.Controls.Data.Views;

using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Ranorex.Libs.Util;
using Ranorex.Libs.Domain;
using Ranorex.Controls.Data;
using System.ComponentModel.Design;
using Ranorex.Controls.Repository;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Controls.Infrastructure;
using Ranorex.Contracts;
using System.Runtime.InteropServices;
using NLog;
using Ranorex.Libs;

namespace Ranorex.Controls {
	public partial class RepositoryEditor : UserControl, IEntriesSelectable, IReadOnlyCapable, IHasPropertyContent {
		static void nodeIconError_IsVisibleValueNeeded(object sender, NodeControlValueEventArgs e) {
			var node = e.Node.Tag as RepoTreeNode;
			if (node != null) {
				e.Value = node.ShowErrorProvider;
			}
			else {
				e.Value = false;
			}
		}

		public void SelectRepositoryItem(RepositoryEntry item, string screenshotName, bool appendSelection) {
			try {
				tvRepo.SelectionChanged -= tvRepo_SelectionChanged;
				if (item == null) {
					tvRepo.ClearSelection();
					return;
				}

				RanorexTreeNode itemNode = FindNodeByEntry(repoTreeModel.Root, item, screenshotName);

				if (itemNode == null)
					return;

				TreeNodeAdv adv = tvRepo.FindNodeByTag(itemNode);
				if (adv == null) {
					return;
				}

				if (!TestSuiteUtil.TryScrollTo(adv, out var ex))
				{
					if(ex != null)
						logger.Error(ex, "Failed to scroll to repository node.");
					return;
				}

				if(!TestSuiteUtil.TryEnsureVisible(adv, out ex))
				{
					logger.Error(ex, "An unexpected error occurred. Failed to make repository item visible.");
					throw new InvalidOperationException("An unexpected error occurred. Failed to make repository item visible.", ex);
				}

				if(appendSelection) {
					adv.IsSelected = true;
				} else {
					tvRepo.SelectedNode = adv;
				}
			} finally {
				try {
					tvRepo_SelectionChanged(tvRepo, EventArgs.Empty);
				} finally {
					tvRepo.SelectionChanged += tvRepo_SelectionChanged;
				}
			}
		}

		/// <summary>
		/// Saves changes to the repository file. IO exceptions will be ignored silently.
		/// </summary>
		/// <param name="forceSaveAs">If true, the save as dialog will always be opened</param>
		/// <param name="catchErrors">specifies whether errors solely should be catched and ignored. default = true.
		/// Always set to false in programmatic API contexts!</param>
		/// <returns>true if changes have been saved</returns>
		public bool SaveRepositoryFile(bool forceSaveAs, bool catchErrors) {
			return SaveRepositoryFile(forceSaveAs, null, catchErrors);
		}

		/// <summary>
		/// Saves changes to the repository file or a given stream. IO exceptions will be ignored silently.
		/// </summary>
		/// <param name="forceSaveAs">If true, the save as dialog will always be opened</param>
		/// <param name="stream">The output stream or null</param>
		/// <param name="catchErrors">specifies whether errors solely should be catched and ignored. default = true.
		/// Always set to false in programmatic API contexts!</param>
		/// <returns>true if changes have been saved</returns>
		public bool SaveRepositoryFile(bool forceSaveAs, Stream stream, bool catchErrors) {
			bool result;
			try {
				result = ViewModel.SaveRepositoryFile(forceSaveAs, stream);
				OnRepositorySaved(Repository, stream != null);
			} catch (Exception exc) {
				if(catchErrors) {
					if (exc is FileNotFoundException)
					{
						MessageBox.Show(
							string.Format(Ranorex.Controls.Properties.Resources.RepositoryEditorSaveError1A,
										  exc.GetExceptionFullMessage()),
							Ranorex.Controls.Properties.Resources.RanorexRepositoryEditorLabel,
							MessageBoxButtons.OK,
							MessageBoxIcon.Error
						);
					}
					else
					{
						MessageBox.Show(
							string.Format(Ranorex.Controls.Properties.Resources.RepositoryEditorFileSaveError2A,
										  Repository.FileName,
										  exc.GetExceptionFullMessage()),
							Ranorex.Controls.Properties.Resources.RepositoryEditorFileSaveErrorTitle,
							MessageBoxButtons.OK,
							MessageBoxIcon.Error
						);
					}
					result = false;
				} else {
					throw;
				}
			}
			return result;
		}

		static RanorexTreeNode FindNodeByEntry(RanorexTreeNode parent, RepositoryEntry item, string screenshotName) {
			foreach (RanorexTreeNode node in parent.Nodes) {
				string nodeScreenshotName = null;
				RepositoryEntry treeNodeEntry = node.Tag as RepositoryEntry;
				if (node is RepoImageNode) {
					nodeScreenshotName = ((RepoImageNode)node).ScreenshotName;
				}

				if ((treeNodeEntry == item) && (nodeScreenshotName == screenshotName)) {
					return node;
				}

				RanorexTreeNode tmpNode = FindNodeByEntry(node, item, screenshotName);
				if (tmpNode != null) {
					return tmpNode;
				}
			}
			return null;
		}

		public void HighlightSelectedElement() {
			if (tvRepo.SelectedNode != null) {
				var node = (RepoTreeNode)tvRepo.SelectedNode.Tag;
				tvRepo.Invalidate();
				highlight.OnSetHighlightOnNodeElement(node.Entry, true);
			}
		}

		/// <summary>
		/// Imports and selects an item or folder into the repository root.
		/// </summary>
		/// <param name="info">The element info of the folder</param>
		public void TryDropAndSelectRepositoryItem(ElementInfo info) {
			var path = info.Path;
			var result = PerformDrop(info, true, true);
			if(result) {
				var entries = Repository[info.Path];
				var entry = (entries.Count > 0 ? entries[0] : this.Repository.GetEntryWithEquivalentPath(info.LiveReferenceElement, path, false, false));
				if(entry != null) {
					SelectRepositoryItem(entry, false);
				}
			}
		}

		/// <summary>
		/// Begin editing the item in spy.
		/// </summary>
		/// <param name="entry">the entry</param>
		public void BeginEditInSpy(RepositoryEntry entry) {
			if(entry == null || IsReadOnly) {
				return;
			}
			this.BeginInvoke(new MethodInvoker(() => {
						if(entry is RepositoryFolder) {
							Ranorex.Core.TestSuiteUtil.SetRecordingState(
								Ranorex.Core.TestSuiteUtil.RecordingState.ReadyForSelectToImportFolderToRepo);
						} else {
							Ranorex.Core.TestSuiteUtil.SetRecordingState(
								Ranorex.Core.TestSuiteUtil.RecordingState.ReadyForSelectToImportItemToRepo);
						}
					}));
		}

		/// <summary>
		/// Hides the highlighter.
		/// </summary>
		public void HideHighlighter() {
			highlight.HideHighlighter();
		}

		/// <summary>
		/// Begins the edit of the currenty selected node's name.
		/// </summary>
		public void BeginEditSelectedNodeName() {
			if(tvRepo.SelectedNode != null) {
				nodeTextBoxLabel.BeginEdit();
			}
		}

		#region custom property display
		override protected void OnEnter(EventArgs e) {
			if(HostMode != HostMode.StandAlone) {
				ItemDetailGrid = itemProps;
			}
			base.OnEnter(e);
			this.UpdateDataBindingPadView();
		}

		override protected void OnLeave(EventArgs e) {
			base.OnLeave(e);
			if(HostMode != HostMode.StandAlone) {
				ItemDetailGrid = null;
			}
		}

		/// <summary>
		/// Updates on property value changed.
		/// </summary>
		public void OnPropertyValueChanged(PropertyValueChangedEventArgs e) {
			UpdateOnPropertyValueChanged();
		}

		/// <summary>
		/// Selects the item indices.
		/// </summary>
		/// <param name="indices">indices of all entries within Repository.AllEntries</param>
		public void SelectItems(int[] indices) {
			bool appendSelection = indices.Length>1;

			tvRepo.BeginUpdate();
			tvRepo.ClearSelection();

			if(indices.Length > 0) {
				foreach(var index in indices) {
					RepositoryEntry entry = null;
					try {
						entry = Repository.AllEntries[index];
					} catch(Exception exc) {
						var current = index.ToString();
						logger.Warn(() => "Could not find repository entry for index " + current + " in Repository.AllEntries: " + exc);
					}
					if(entry != null) {
						SelectRepositoryItem(entry, appendSelection);
					}
				}
			} else {
				SelectRepositoryItem(null, false);
			}

			tvRepo.EndUpdate();
		}
		#endregion

		internal void RestoreRepository(ElementRepository repository, string repoFileName) {
			ViewModel.RestoreRepository(repository, repoFileName);
		}

		/// <summary>
		/// Updates the data binding pad view according to the provided data.
		/// </summary>
		internal void UpdateDataBindingPadView() {
			if(!DataBindingViewService.IsDataBindingPadCreated || !IsRepoLoaded) {
				return;
			}

			var dataBindingPadViewModel = DataBindingPadViewModel.CreateDataBindingModelForVariableStore(this.Repository.VariableStore, this.OpenVariableStore);
			DataBindingViewService.UpdateView(dataBindingPadViewModel);
		}

		#region remote repository actions

		/// <summary>
		/// Copies the given repoClipboardObject to a current editor.
		/// </summary>
		/// <param name="repoClipboardObject">Repo clipboard object.</param>
		/// <returns>A mapping of repo contexts from the source repository to the target repository.</returns>
		internal Dictionary<Guid, Guid> CopyRepoClipboardObjectTo(RepoClipboardObject repoClipboardObject) {
			var vm = ViewModel;
			var dropData = new DropData {
				Node = tvRepo.DropPosition.Node?.Tag as IRepositoryNode,
				Place = DropData.DropPlaceFrom(tvRepo.DropPosition.Position),
				RepoClipboardObject = repoClipboardObject
			};
			var contextMapping = vm.CopyRepoClipboardObjectTo(dropData, out bool success, false);

			// HACK: Has to select the copied entries after paste operation.
			// The more fundamental problem, if we get any requirement
			// to always select the pasted entry, is that copy clipboard
			// doesn't store active repository entry currently.
			if(success) {
				foreach(var id in repoClipboardObject.SelectedDragEntryIdList) {
					var copiedEntry = repoClipboardObject.Repository[repoClipboardObject.CopiedEntryIdMap[id]];
					if(copiedEntry != null) {
						SelectRepositoryItem(copiedEntry, true);
					}
				}
			}

			return contextMapping;
		}

		/// <summary>
		/// Resets the undo stack.
		/// </summary>
		internal void ResetUndoStack() {
			ViewModel.ResetUndoStack();
		}

		/// <summary>
		/// Switches to repository with the given path.
		/// </summary>
		/// <returns><c>True</c> if an repository with <paramref name="repoFileName"/> is already loaded.</returns>
		internal bool SwitchToRepository(string repoFileName) {
			if (repoFileName != null) {
				var oldVm = ViewModel;

				var id = RepositoryViewModelService.ResolveRepoId(repoFileName);
				var alreadyLoaded = SetSynchronizedViewModel(id);

				if (alreadyLoaded) {
					var shouldMerge = ViewModel.ShouldMerge(oldVm.Repository, null);
					RaiseRepositoryChanged(true, false, new RepositoryChangedEventArgs(EventArgs.Empty, RepositoryChangeReason.Loaded, ViewModel.Repository.FileName, true, false, shouldMerge, oldVm.Repository), RepositoryChangeReason.Loaded);
					OnRepositoryReloaded();
					return true;
				}

				try {
					var result = ViewModel.LoadRepository(ElementRepository.CreateFromFile(repoFileName), oldVm.Repository);
					OnRepositoryReloaded();
					return result;
				} catch(RepositoryLoadException repoException) {
					// HACK: Restore old repository in case of exception for further use of repository editor view
					ViewModel = oldVm;
				}
			}
			return false;
		}

		/// <summary>
		/// Loads the given repository or null by showing the load repository dialog.
		/// </summary>
		internal bool LoadRepositoryFromDialog() {
			var oldVm = ViewModel;
			var vm = new RepositoryViewModel();
			this.ViewModel = RepositoryViewModelService.Instance.GetOrRegisterViewModel(vm.Repository.Id, this, () => vm);
			try {
				var result = ViewModel.LoadRepository();
				OnRepositoryReloaded();
				return result;
			} catch(RepositoryLoadException repoException) {
				// HACK: Restore old repository in case of exception for further use of repository editor view
				ViewModel = oldVm;
			}
			return false;
		}

		internal bool LoadEmbeddedRepository(ElementRepository newRepo) {
			SetSynchronizedViewModel(newRepo.Id);
			RepositoryEmbedded?.Invoke(this, EventArgs.Empty);
			var proceed = ViewModel.LoadEmbeddedRepository(newRepo);
			OnRepositoryReloaded();
			return proceed;
		}

		internal bool CloneAndLoadEmbeddedRepository(ElementRepository newRepo = null) {
			if (newRepo == null) {
				newRepo = Repository;
			}

			// HACK: Always creates a new view model to ensure the "same" repository is not already loaded.
			ViewModel = new RepositoryViewModel();
			var proceed = ViewModel.CloneAndLoadEmbeddedRepository(newRepo);
			// Cares for correct registration since we didn't went through the above LoadEmbeddedRepository.
			RepositoryViewModelService.Instance.GetOrRegisterViewModel(ViewModel.Repository.Id, this, () => ViewModel);
			RaiseRepositoryChanged(true, false, new RepositoryChangedEventArgs(EventArgs.Empty, RepositoryChangeReason.Loaded, ViewModel.Repository.FileName, true, false, false, null), RepositoryChangeReason.Loaded);
			RepositoryEmbedded?.Invoke(this, EventArgs.Empty);
			OnRepositoryReloaded();
			return proceed;
		}

		/// <summary>
		/// Begins an UI update.
		/// </summary>
		internal void BeginUpdate() {
			this.tvRepo?.BeginUpdate();
		}

		/// <summary>
		/// Ends an UI update.
		/// </summary>
		internal void EndUpdate() {
			this.tvRepo?.EndUpdate();
		}

		/// <summary>
		/// Shows the configuration dialog.
		/// </summary>
		internal void ShowConfigurationDialog() {
			var changeStateHashBeforeConfigDialog = Repository.ComputeChangeStateHash();
			using(var dlg = new ConfigurationDialog() {
					NameSpaceEditingEnabled = (HostMode != HostMode.StudioWithProject),
					CurrentRepository = Repository,
					ShowRepoConfig = true,
					Config = Ranorex.Core.Configuration.Current
			}) {
				var result = dlg.ShowDialog(this);

				if(result != DialogResult.Cancel && changeStateHashBeforeConfigDialog != Repository.ComputeChangeStateHash()) {
					RaiseRepositoryChanged(true, true);
				}
			}
		}

		/// <summary>
		/// Selects an entry of the active detail grid.
		/// </summary>
		/// <param name="name">the name.</param>
		internal void SelectedDetailGridEntry(string name) {
			if(HostMode != HostMode.StandAlone) {
				// selection of property shows grid item editor only if form was focused before
				// since a stay on top window could be focused, we have to set the focus to the form
				// to make the tests work
				Focus();
				Application.DoEvents();
			}
			var selectedEntry = ItemDetailGrid?.SelectedGridItem;
			if(selectedEntry != null) {
				foreach(GridItem st in selectedEntry.Parent.GridItems) {
					if(st.Label == name) {
						ItemDetailGrid.Focus();
						ItemDetailGrid.SelectedGridItem = st;
						return;
					}
				}
			}
		}

		#endregion

		/// <summary>
		/// Starts tracking.
		/// </summary>
		internal void StartTracking() {
			if(SapBridgeManager.HasElevatedPrivilegesRequired()) {
				MessageBox.Show(RestartWarning.ElevatedPrivilegesMessage, RestartWarning.ElevatedPrivilegesTitle, MessageBoxButtons.OK, MessageBoxIcon.Error);
				return;
			}
			SapBridgeManager.Clear();
			SapBridgeManager.Initialize();
			this.repoTracker = GetOrCreateRepoTracker();
			HostWindowProvider.WindowState = FormWindowState.Minimized;
			repoTracker.CurrentRoot = ElementEngine.Instance.RootElement;
			repoTracker.Start();
		}

		/// <summary>
		/// Tries the merge of a Repository.
		/// </summary>
		/// <param name="targetRepo">The target Repository.</param>
		/// <param name="recordTable">The RecordTable.</param>
		/// <param name="oldIdNewIdMap">A dictionary from old to new Id's.</param>
		internal ElementRepository TryMergeRepository(ElementRepository targetRepo, Ranorex.Core.Recorder.RecordTable recordTable, out IDictionary<Guid, Guid> oldIdNewIdMap) {
			return ViewModel.TryMergeRepository(targetRepo, recordTable, out oldIdNewIdMap);
		}

		private static void nodeTextBoxComment_DrawText(object sender, DrawEventArgs e) {
			e.Font = ControlsUtil.CommentFont;
			if(!e.Node.IsSelected) {
				e.TextColor = WinFormsThemeManager.Text.Color;
			} 
		}

		#region focused control handling
		protected override void OnLoad(EventArgs e) {
			base.OnLoad(e);
			LoadColumnSettings();
			UpdateSplitDistances();

			this.tvRepo.ColumnWidthChanged += new EventHandler<TreeColumnEventArgs>(tvRepo_ColumnWidthChanged);
			// Calling this member explicitly makes sure that disabling autoscroll
			// for controls such as DataGridView is properly handled.
			base.AutoScrollMinSize = Size.Empty;
			this.AutoScroll = false;
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData) {
			if(Core.BaseServices.Ide.IsDebuggerRunning) {
				return base.ProcessCmdKey(ref msg, keyData);
			}
			if(keyData == (Keys.Control | Keys.S)) {
				if(showSave && toolStripButtonSave.Visible) {
					toolStripButtonSave_Click(this, EventArgs.Empty);
				}
			} else if(keyData == (Keys.Control | Keys.O)) {
				if(showLoad) {
					toolStripButtonLoad_Click(this, EventArgs.Empty);
				}
			} else if(keyData == (Keys.Control | Keys.T)) {
				if(toolStripButtonTrack.Enabled) {
					StartTracking();
				}
			} else if(keyData == (Keys.Control | Keys.F)) {
				if(toolStripMenuItemAddAppFolder.Enabled) {
					CreateNewFolder(ViewModel.CreateNewAppFolder);
				}
			} else if(keyData == (Keys.Control | Keys.N)) {
				if(toolStripMenuItemAddSimpleFolder.Enabled) {
					CreateNewFolder(ViewModel.CreateNewFolder);
				}
			} else if(keyData == (Keys.Control | Keys.R)) {
				if(toolStripMenuItemAddRootedFolder.Enabled) {
					CreateNewFolder(ViewModel.CreateNewRootedFolder);
				}
			} else if(keyData == Keys.Enter && tvRepo.Focused && !IsReadOnly && tvRepo.CurrentEditor == null) {
				if(tvRepo.SelectedNode?.Tag is RepoTreeNode node && node != null) {
					// directly begin editing of selected repo item
					if(node.Entry is RootedRepositoryFolder || node.Entry is RepositoryItem) {
						nodeTextBoxPath.BeginEdit();
					}
				}
				return true;
			}

			if(search.ProcessCmdKey(keyData)) {
				return true;
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}
		#endregion

		#region events

		private static DropData CreateDropData(DropPosition dp, DragEventArgs e) {
			var index = 0;
			if(dp.Node?.Tag is RepoTreeNode && dp.Node.Parent != null && dp.Position != NodePosition.Inside) {
				// The drop index can only be determined by using the parent's children.
				// The first order of business is to update the DropPosition so that the 
				// Node will be the Node's parent and not the actual Node itself.
				if(dp.Position == NodePosition.Before) {
					index = dp.Node.Index;
				} else if(dp.Position == NodePosition.After) {
					if(dp.Node.NextNode != null) {
						index = dp.Node.NextNode.Index;
					} else {
						index = dp.Node.Parent.Children.Count;
					}
				}
				dp.Node = dp.Node.Parent;
			} else if(dp.Node == null) {
				index = -1;
			}
			return DropData.Create(dp, e.Effect, e.Data, index);
		}
		#endregion

		private static RepositoryEntry TryGetRepositoryEntry(TreeNodeAdv nodeAdv) {
			return (nodeAdv?.Tag as RepoTreeNode)?.Entry;
		}

		private static Result<bool> ShowYesNoCancelMessageBox(string text, string caption) {
			var result = MessageBox.Show(text, caption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
			return result == DialogResult.Cancel ? Result<bool>.Error("Canceled") : Result<bool>.Ok(result == DialogResult.Yes);
		}

		private static Result<bool> ShowYesNoMessageBox(string text, string caption) {
			var result = MessageBox.Show(text, caption, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
			return Result<bool>.Ok(result == DialogResult.Yes);
		}

		private static void ShowMessageBox(string text, string caption) {
			MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
		}

		private string ShowLoadRepositoryDialog() {
			using (var dlgOpenRepo = new OpenFileDialog()) {
				dlgOpenRepo.Filter = $"Ranorex Repository(*.{FileExtensions.RepositoryExtension})|*.{FileExtensions.RepositoryExtension}";
				dlgOpenRepo.RestoreDirectory = true;
				if (!string.IsNullOrEmpty(Repository.FileName)) {
					dlgOpenRepo.InitialDirectory = Path.GetDirectoryName(Repository.FileName);
					dlgOpenRepo.FileName = Path.GetFileName(Repository.FileName);
				} else {
					dlgOpenRepo.InitialDirectory = DefaultInitialDirectory;
				}
				return dlgOpenRepo.ShowDialog(this) == DialogResult.OK ? dlgOpenRepo.FileName : null;
			}
		}

		/// <summary>
		/// Clears the error info recently accumulated for the given repo item node.
		/// </summary>
		private void ClearReportErrorInfos() {
			if (errorInfoNode != null) {
				// Removes the error information.
				((RepositoryTreeModel)tvRepo.Model).CurrentErrorEntry = null;
				errorInfoNode.ShowErrorProvider = false;
				errorInfoNode = null;
				errorInfoVarBindings = null;
				UpdateAll(false);
			}
		}

		private void SetEntryExpandedState(RepositoryEntry entry, bool expand) {
			RanorexTreeNode itemNode = FindNodeByEntry(repoTreeModel.Root, entry, null);
			if(itemNode != null) {
				TreeNodeAdv adv = tvRepo.FindNodeByTag(itemNode);
				if(adv != null) {
					if(expand) {
						adv.Expand();
					} else {
						adv.Collapse();
					}
				}
			}
		}

		#region context menu event handling
		List<RepositoryEntry> GetSelectedEntries() {
			return (from n in tvRepo.SelectedNodes
					select n.Tag as RepoTreeNode into node
					where node != null
					select node.Entry into entry
					where entry != null
					select entry).ToList();
		}
		#endregion

		private bool SetSynchronizedViewModel(Guid repoId) {
			if(ViewModel.Repository.Id != repoId) {
				RepositoryViewModel registeredVm;
				bool alreadyRegistered = RepositoryViewModelService.Instance.TryGetViewModel(repoId, this, out registeredVm);
				if(alreadyRegistered) {
					ViewModel = registeredVm;
				} else {
					ViewModel = RepositoryViewModelService.Instance.GetOrRegisterViewModel(repoId, this, () => new RepositoryViewModel());
				}
				SetButtonState();
				UpdateAll(true);
				return alreadyRegistered;
			}
			return ViewModel.IsRepoLoaded;
		}

		private void SubscribeToViewModel() {
			ViewModel.ShowYesNoMessage = ShowYesNoMessageBox;
			ViewModel.ShowYesNoCancelMessage = ShowYesNoCancelMessageBox;
			ViewModel.ShowMessage = ShowMessageBox;
			ViewModel.ShowLoadRepository += ShowLoadRepositoryDialog;
			ViewModel.RestoreForeground += RestoreForeground;
			ViewModel.RepositoryChanged += ViewModelRepositoryChanged;
			ViewModel.PropertyChanged += ViewModelPropertyChanged;
		}

		private void UnsubscribeFromViewModel(RepositoryViewModel vm) {
			if(vm == null) {
				return;
			}
			vm.ShowLoadRepository -= ShowLoadRepositoryDialog;
			vm.RestoreForeground -= RestoreForeground;
			vm.RepositoryChanged -= ViewModelRepositoryChanged;
			vm.PropertyChanged -= ViewModelPropertyChanged;
		}

		private void ViewModelPropertyChanged(object sender, PropertyChangedEventArgs e) {
			var vm = ViewModel;
			if(e.PropertyName == "Repository") {
				UpdateAll(true);
			} else if(e.PropertyName == "CanUndo") {
				toolStripButtonUndo.Enabled = vm.CanUndo;
			} else if(e.PropertyName == "CanRedo") {
				toolStripButtonRedo.Enabled = vm.CanRedo;
			} else if(e.PropertyName == "IsReadOnly") {
				SetButtonState();
				SetSelectionMenuState(true);
				itemImageBox.EnableContextMenu = !vm.IsReadOnly;
			} else if(e.PropertyName == "IsRepoLoaded") {
				SetButtonState();
			}
		}

		private void RestoreForeground() {
			WinApi.Win32.SetForegroundWindow(HostWindowProvider.Handle);
		}

		void search_SearchUpdated(object sender, System.EventArgs e) {
			UpdateAll(false);
		}
		#region EditInSpyHandling
		void nodeTextBoxPath_TabPressed(object sender, EventArgs e) {
			var selEntries = GetSelectedEntries();
			if(!IsReadOnly && selEntries.Count == 1) {
				if(selEntries[0] is RepositoryItem || selEntries[0] is RootedRepositoryFolder) {
					BeginEditInSpy(selEntries[0]);
				}
			}
		}
		void itemImageBox_NoImageMessageClicked(object sender, System.EventArgs e) {
			itemImageBox_RequestUpdateImage(sender, e);
		}

		void itemImageBox_RequestUpdateImage(object sender, EventArgs e) {
			var selEntries = GetSelectedEntries();
			if (selEntries.Count > 0) {
				var winContext = WinApi.Win32.GetForegroundWindow();
				using (new CursorContext(Cursors.WaitCursor)) {
					foreach (var entry in selEntries) {
						var image = ViewModel.CaptureItemScreenShot(entry, true, true);
						if (image != null) {
							entry.SetReferenceImage(image);
							itemImageBox.Image = image;
							itemImageBox.RepoRefEntry = entry;
						}
					}
				}
				WinApi.Win32.SetForegroundWindow(winContext);
				if(selEntries.Count != 1) {
					itemImageBox.Image = null;
					itemImageBox.RepoRefEntry = null;
				}
				SetImageBoxText();
				RaiseRepositoryChanged(false, true);
			}
		}

		void itemImageBox_RequestDeleteImage(object sender, EventArgs e) {
			var selEntries = GetSelectedEntries();
			if(selEntries.Count > 0) {
				foreach(var entry in selEntries) {
					if(entry.HasReferenceImage) {
						entry.SetReferenceImage((CompressedImage)null);
						itemImageBox.Image = null;
					}
				}
				if(selEntries.Count != 1) {
					itemImageBox.Image = null;
				}
				SetImageBoxText();
				RaiseRepositoryChanged(false, true);
			}
		}
		void nodeIconEditInSpy_IsVisibleValueNeeded(object sender, NodeControlValueEventArgs e) {
			if(!IsReadOnly) {
				var node = e.Node.Tag as RepoTreeNode;
				if(node != null) {
					if (node.Tag is RepositoryItem || node.Tag is RootedRepositoryFolder) {
						e.Value = e.Node.IsSelected && tvRepo.SelectedNodes.Count == 1;
						return;
					}
				}
			}
			e.Value = false;
		}
		#endregion
	}
}
