using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.Drawing;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text.Json;
using System.Windows.Forms;
using System.Xml.Serialization;
using Aga.Controls.Tree;
using Aga.Controls.Tree.NodeControls;
using Humanizer;
using Ranorex;
using Ranorex.Controls.Infrastructure;
using Ranorex.Controls.Repository;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Core.Remote.Service;
using Ranorex.Core.Repository;
using Ranorex.Libs;
using Ranorex.Libs.FormsTheme;
using Ranorex.Libs.PerformanceLogger;
using Ranorex.Plugin.Mobile;
using NetColor = System.Drawing.Color;
using SDColor = System.Drawing.Color;

namespace Ranorex.Controls {
	using DateTime = System.DateTime;
	using TabPage = System.Windows.Forms.TabPage;
	/// <summary>
	/// RepositoryEditor supports editing and saving of ranorex repository.
	/// </summary>
	public partial class RepositoryEditor
	: UserControl,
	IEntriesSelectable,
	IReadOnlyCapable,
	IHasPropertyContent
	{
		/// <summary>
		/// Clipboard format name for the image list placed next to the repository clipboard object.
		/// </summary>
		internal const string ImagesClipboardType = "Ranorex.Repository.Images";
		
		readonly RepositoryHighlightHelper highlight;
		CoalescedWorker saveSettingsWorker = new CoalescedWorker( 5000);
		ImageNavigator itemImageBox = new ImageNavigator();
		Brush folderBrush = WinFormsThemeManager.Folder.Brush;
		readonly Font folderFont;
		bool showToolStripButtonTrack = true;
		bool showLoad = true;
		bool showSave = true;
		int prevSplitDist = -1;

		RepositoryTreeModel repoTreeModel;

		/// <summary>
		/// manually set path as baseRepoPath
		/// </summary>
		public string BaseRepoPath { get; private set; } = "";

		PropertyGrid itemDetailGrid;
		bool isDetailGridVisible;
		bool showInternExternButton;
		HostMode hostMode;

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string DefaultInitialDirectory { get; set; }
		= ElementRepository.GetRepositoryDirectory();

		RepositorySearchHelper search = null;


		/// <summary>
		/// Holds the error report info node
		/// </summary>
		RepoTreeNode errorInfoNode;
		/// <summary>
		/// Holds the captured var bindings of the last report error
		/// </summary>
		IDictionary<string, string> errorInfoVarBindings = null;
		internal IHostWindowProvider HostWindowProvider {get;set;} = new HostWindowStub();
		
		DateTime lastSingleSelectionTime = DateTime.MinValue;
		TrackerCheckBox repoTracker;

		FormWindowState trackerWindowState;

		IContainer components;
		TreeViewAdv tvRepo;
		ToolStrip toolStrip;
		ToolStripButton toolStripButtonLoad;
		ToolStripButton toolStripButtonSave;
		ToolStripButton toolStripButtonDel;
		ContextMenuStrip contextMenuStrip;
		NodeTextBox nodeTextBoxLabel;
		NodeIcon nodeIcon1;
		NodeRxPathEditor nodeTextBoxPath;
		TreeColumn treeColumn1;
		TreeColumn treeColumn2;
		ToolStripSeparator toolStripSeparator2;
		ToolStripButton toolStripButtonHighlight;
		ToolStripButton toolStripButtonSaveAs;
		PropertyGrid itemProps;
		SplitContainer splitContainer;
		ToolStripButton toolStripButtonProperties;
		ToolStripMenuItem highlightElementToolStripMenuItem;
		ToolStripMenuItem showPropertiesMenuItem;
		ToolStripMenuItem optimizeFolderPathToolStripMenuItem;
		ToolStripDropDownButton toolStripSplitButtonGenCode;
		ToolStripMenuItem toolStripMenuItemGenCSharp;
		ToolStripMenuItem toolStripMenuItemGenVB;
		ToolStripSeparator toolStripSeparatorCopyPaste;
		ToolStripMenuItem expandAllToolStripMenuItem;
		ToolStripMenuItem addScreenshotToolStripMenuItem;
		ToolStripSeparator toolStripSeparatorLoadSave;
		ToolStripButton toolStripButtonUndo;
		ToolStripButton toolStripButtonRedo;
		ToolStripSeparator toolStripSeparatorRepoSelect;
		ToolStripButton toolStripButtonCopy;
		ToolStripButton toolStripButtonPaste;
		ToolStripDropDownButton toolStripItemSearchOptions;
		ToolStripTextBox toolStripTextBoxSearch;
		ToolStripMenuItem searchNameToolStripMenuItem;
		ToolStripMenuItem searchNamePathToolStripMenuItem;
		ToolStripMenuItem searchAllToolStripMenuItem;
		ToolStripButton toolStripButtonCloseSearch;
		ToolStripButton toolStripButtonSearchPrev;
		ToolStripButton toolStripButtonSearchNext;
		ToolStripButton toolStripButtonVars;
		ToolStripButton toolStripButtonCleanUp;
		ToolStripDropDownButton toolStripDropDownButtonAddItem;
		ToolStripSeparator toolStripSeparator1;
		ToolStripSeparator toolStripSeparator7;
		ToolStripMenuItem viewCodeToolStripMenuItem;
		ToolStripSeparator repoSelectionSeparatorOpen;
		public ToolStripMenuItem repoSelectionOpenFileMenuItem;
		public ToolStripMenuItem repoSelectionEmbedMenuItem;
		public ToolStripMenuItem repoSelectionNewRepoMenuItem;
		public ToolStripDropDownButton repoSelectionDropDown;
		ToolStripSeparator repoSelectionSeparatorNew;
		ToolStripMenuItem toolStripMenuItemPathEditor;
		ToolStripSeparator toolStripSeparatorProps;
		ToolStripMenuItem copyToolStripMenuItem;
		ToolStripMenuItem pasteToolStripMenuItem;
		ToolStripMenuItem deleteToolStripMenuItem;
		ToolStripSeparator toolStripSeparator9;
		ToolStripMenuItem renameToolStripMenuItem;
		ToolStripMenuItem saveScreenshotToolStripMenuItem;
		ToolStripSeparator toolStripSeparatorFindReferences;
		NodeIcon nodeIconError;
		ToolStripSeparator toolStripSeparatorAdd;
		ToolStripMenuItem findReferencesMenuItem;
		ToolStripMenuItem findAllReferencesMenuItem;
		ToolStripMenuItem findUserCodeReferencesMenuItem;
		NodeIcon nodeIconEditInSpy;
		ToolStripSeparator toolStripSeparatorAdds;
		ToolStripMenuItem menuItemAdds;
		ToolStripMenuItem menuItemAddAppFolder;
		ToolStripMenuItem menuItemAddRootedFolder;
		ToolStripMenuItem menuItemAddSimpleFolder;
		ToolStripMenuItem menuItemAddItem;
		ToolStripMenuItem findTestModuleReferencesMenuItem;
		TreeColumn treeColumn3;
		TabControl tabControlRepo;
		TabPage tabPageProps;
		TabPage tabPageScreenshot;
		ContextMenuStrip contextMenuStripNew;
		ToolStripMenuItem toolStripMenuItemAddAppFolder;
		ToolStripMenuItem toolStripMenuItemAddRootedFolder;
		ToolStripMenuItem toolStripMenuItemAddSimpleFolder;
		ToolStripMenuItem toolStripMenuItemAddItem;
		ToolStripMenuItem toolStripMenuItemUpdateScreenshot;
		ToolStripDropDownButton toolStripDropDownButtonColSelect;
		ToolStripMenuItem toolStripMenuItemShowPathCol;
		ToolStripMenuItem toolStripMenuItemShowCommentCol;
		ToolStripMenuItem toolStripMenuItemShowScreenshots;
		ToolStripButton toolStripButtonCut;
		ToolStripMenuItem cutToolStripMenuItem;
		ToolStripMenuItem collapseAllToolStripMenuItem;
		NodeTextEditorAdv nodeTextBoxComment;
		ToolStripButton toolStripButtonFilter;
		ToolStripButton toolStripButtonTrack;
		ToolStripMenuItem toolStripMenuItemConvertToFolder;
		ToolStripMenuItem toolStripMenuItemGroupFolder;
		ToolStripMenuItem clearErrorToolStripMenuItem;

		public event EventHandler RepositoryLoaded;
		public event EventHandler RepositoryEmbedded;
		public event EventHandler RepositoryReloaded;
		public event EventHandler<RepositoryChangedEventArgs> RepositoryChanged;
		public event EventHandler<SavingRepositoryEventArgs> RepositorySaved;
		public event EventHandler<SelectionChangedEventArgs> SelectionChanged;
		public event EventHandler RemoveUnusedRepositoryItems;
		public event RequestEditInSpyEventHandler RequestEditInSpy;
		public event Action SelectedObjectsChanged;
		public event EventHandler<EventArgs> SelectedEntriesChanged;

		public RepositoryViewModel ViewModel {
			get {
				return viewModel;
			}

			set {
				// Same-instance assignments are ignored, so the editor is not deregistered and
				// re-registered. The old model is unsubscribed and deregistered before the swap
				// and the new one is subscribed and registered after it. On the constructor's
				// first assignment the old value is null, and both calls receive null.
				if (!ReferenceEquals(viewModel, value)) {
					UnsubscribeFromViewModel(viewModel);
					RepositoryViewModelService.Instance.DeregisterViewModel(viewModel, this);

					viewModel = value;

					SubscribeToViewModel();
					RepositoryViewModelService.Instance.EnsureViewModelIsRegistered(ViewModel, this);
				}
			}
		}

		private bool updatingColumns;

		RepositoryViewModel viewModel;

		/// <summary>
		/// Undo history lives in the view model, so replacing ViewModel also replaces the undo
		/// stack.
		/// </summary>
		public UndoStack<ElementRepository, ElementRepository.Memento> UndoStack => ViewModel.UndoStack;

		public bool UseLinkRepoExtern {
			get { return ViewModel.UseLinkRepoExtern; }
			set { ViewModel.UseLinkRepoExtern = value; }
		}

		public bool IsReadOnly {
			get { return ViewModel.IsReadOnly; }
			set { ViewModel.IsReadOnly = value; }
		}

		public bool InstantTrackingEnabled {
			// Reads false until a tracker exists; setting the value creates the tracker on demand.
			get { return repoTracker?.EnableInstantTracking ?? false; }
			set {
				repoTracker = GetOrCreateRepoTracker();
				repoTracker.EnableInstantTracking = value;
			}
		}

		public bool IsInInstantTrackingMode => repoTracker?.IsInInstantTrackingMode ?? false;

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ElementRepository Repository => ViewModel.Repository;

		[DefaultValue(true)]
		public bool RepositorySelectionEnabled { get; set; }

		public ToolStripMenuItem ViewCodeButton => viewCodeToolStripMenuItem;

		public bool ShowSave {
			get { return showSave; }
			set {
				// Buttons are refreshed only on an actual change, unlike ShowLoad, which refreshes
				// on every assignment.
				if (showSave != value) {
					showSave = value;
					SetButtonState();
				}
			}
		}

		public bool ShowLoad {
			get { return showLoad; }
			set {
				showLoad = value;
				SetButtonState();
			}
		}

		public bool ShowAddItems {
			get { return toolStripDropDownButtonAddItem.Visible; }
			set {
				toolStripDropDownButtonAddItem.Visible = value;
				toolStripSeparatorAdd.Visible = value;
			}
		}

		public HostMode HostMode {
			get { return hostMode; }
			set {
				hostMode = value;
				// Stand-alone mode shows the tab control and keeps screenshots in their tab.
				// Otherwise the tab control is hidden and the image box moves into the split
				// container's second panel.
				tabControlRepo.Visible = hostMode == HostMode.StandAlone;
				itemImageBox.Parent = hostMode != HostMode.StandAlone
					? (Control)splitContainer.Panel2
					: tabPageScreenshot;
				SetButtonState();
			}
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool ShowInternExternButton {
			get { return showInternExternButton; }
			set {
				repoSelectionDropDown.Visible = value;
				showInternExternButton = value;
			}
		}

		public ToolStripMenuItem ShowPropertiesMenuItem => showPropertiesMenuItem;

		public bool ShowToolStripButtonTrack {
			get {
				// The getter also syncs the button. It is visible only while the flag is set and
				// the editor is not read-only, so with both true and read-only the Visible value
				// is recomputed on every read.
				if (showToolStripButtonTrack != toolStripButtonTrack.Visible) {
					toolStripButtonTrack.Visible = showToolStripButtonTrack && !IsReadOnly;
				}
				return showToolStripButtonTrack;
			}
			set {
				showToolStripButtonTrack = value;
				SetButtonState();
			}
		}

		public ToolStripMenuItem FindAllReferencesMenuItem => findAllReferencesMenuItem;

		public ToolStripMenuItem FindUserCodeReferencesMenuItem => findUserCodeReferencesMenuItem;

		public ToolStripMenuItem FindTestModuleReferencesMenuItem => findTestModuleReferencesMenuItem;

		public string RecordTableRepoFileName { get; set; }

		public bool IsDetailGridVisible {
			get { return isDetailGridVisible; }
			set {
				// Outside stand-alone mode the grid is always treated as hidden, whatever value is
				// assigned.
				toolStripButtonProperties.Checked = isDetailGridVisible = value && this.HostMode == HostMode.StandAlone;
			}
		}

		/// <summary>
		/// Null when no detail grid has been assigned.
		/// </summary>
		public object[] SelectedObjects => ItemDetailGrid?.SelectedObjects;

		SelectedData[] IEntriesSelectable.SelectedDataEntries {
			get {
				// The set drops duplicates, but its enumeration order is not guaranteed, so the
				// array need not follow selection order. Index is the entry's position in
				// Repository.AllEntries. Nodes without an entry are skipped.
				var selectedData = new HashSet<SelectedData>();
				foreach (TreeNodeAdv node in tvRepo.SelectedNodes) {
					var entry = TryGetRepositoryEntry(node);
					if (entry != null) {
						selectedData.Add(new SelectedData { Index = this.Repository.AllEntries.IndexOf(entry), Data = entry });
					}
				}
				return selectedData.ToArray();
			}
		}

		internal bool IsRepoLoaded => ViewModel.IsRepoLoaded;

		internal ContextMenuStrip ContextMenuStripNew => contextMenuStripNew;

		PropertyGrid ItemDetailGrid {
			get { return itemDetailGrid; }
			set {
				// UpdateDetailGrid runs only when a non-null grid results, so assigning null just
				// detaches the grid.
				SetDetailGrid(value);
				if (itemDetailGrid != null) {
					UpdateDetailGrid();
				}
			}
		}

		bool IsItemNodeSelected {
			get {
				if (tvRepo.SelectedNodes.Count != 0) {
					// Only the first selected node is checked, so a mixed selection depends on
					// which node comes first.
					return (tvRepo.SelectedNodes[0].Tag as RepoTreeNode)?.Entry is RepositoryItem;
				}
				return false;
			}
		}

		/// <summary>
		/// Constructor of RepositoryEditor.
		/// </summary>
		public RepositoryEditor()
		{
			// A placeholder model with a null repository gives ViewModel a value before
			// InitializeComponent and the members that read ViewModel run. If a model with the
			// same repository id is already registered, that one is used instead.
			var placeholderViewModel = new RepositoryViewModel(null);
			ViewModel = RepositoryViewModelService.Instance.GetOrRegisterViewModel(placeholderViewModel.Repository.Id, this, () => placeholderViewModel);

			// workaround to change the separator from '/' to 'X', because it does not work with sub forms in forms
			typeof(ElementEngine).GetProperty("SepChar", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, 'X', null);

			InitializeComponent();

			// The splitter is placed so panel 2 starts at its minimum width. For a width of 600,
			// the distance is 500.
			splitContainer.Panel2MinSize = 100;
			splitContainer.SplitterDistance = splitContainer.Width - splitContainer.Panel2MinSize;

			folderFont = new Font(tvRepo.Font, FontStyle.Bold);
			RepositorySelectionEnabled = true;

			tvRepo.Model = repoTreeModel;
			// Name and path edits share one handler.
			nodeTextBoxLabel.LabelChanged += node_LabelChanged;
			nodeTextBoxPath.LabelChanged += node_LabelChanged;
			nodeTextBoxComment.LabelChanged += nodeTextBoxComment_LabelChanged;

			nodeTextBoxPath.TabPressed += nodeTextBoxPath_TabPressed;

			nodeIconError.IsVisibleValueNeeded += nodeIconError_IsVisibleValueNeeded;
			nodeIconEditInSpy.IsVisibleValueNeeded += nodeIconEditInSpy_IsVisibleValueNeeded;
			nodeIconEditInSpy.ToolTipProvider = new RepoNodeToolTipProvider();

			if (this.HostMode == HostMode.StandAlone) {
				ItemDetailGrid = itemProps;
			}

			itemImageBox.Dock = DockStyle.Fill;
			itemImageBox.ForeColor = WinFormsThemeManager.ActiveBorder.Color;
			itemImageBox.RequestDeleteImage += itemImageBox_RequestDeleteImage;
			itemImageBox.RequestUpdateImage += itemImageBox_RequestUpdateImage;
			itemImageBox.NoImageMessageClicked += itemImageBox_NoImageMessageClicked;
			itemImageBox.UpdateImageEnabled = true;
			// The image box starts in the screenshot tab. The HostMode setter moves it when the
			// editor is not stand-alone.
			tabPageScreenshot.Controls.Add(itemImageBox);
			tabControlRepo.SelectedTab = tabPageScreenshot;

			itemDetailGrid.PropertySort = PropertySort.Categorized;

			highlight = new RepositoryHighlightHelper(this);

			nodeTextBoxLabel.DrawText += nodeTextBoxLabel_DrawText;
			nodeTextBoxPath.DrawText += nodeTextBoxLabel_DrawText;
			nodeTextBoxComment.DrawText += nodeTextBoxComment_DrawText;

			nodeTextBoxComment.ToolTipProvider = new RepositoryCommentToolTipProvider();
			nodeTextBoxPath.Owner = this;

			search = new RepositorySearchHelper(
				toolStripTextBoxSearch,
				toolStripButtonCloseSearch,
				toolStripButtonSearchNext,
				toolStripButtonSearchPrev,
				toolStripButtonFilter,
				searchNameToolStripMenuItem,
				searchNamePathToolStripMenuItem,
				searchAllToolStripMenuItem,
				tvRepo
			);
			search.SearchUpdated += search_SearchUpdated;

			RemotePluginService.Instance.ActiveRootChanged.Subscribe(RootChanged);
			// Called once with a null sender so the editor reflects the active root at
			// construction, not only after the first change.
			RootChanged(null, EventArgs.Empty);
			
			WinFormsThemeManager.SetupScrolly(tvRepo, out _);
			WinFormsThemeManager.Apply(this, true);
			WinFormsThemeManager.Apply(contextMenuStrip, true);
			
			// Read after the theme is applied so the drag-drop mark matches the themed foreground.
			tvRepo.DragDropMarkColor = WinFormsThemeManager.Get(ThemeColors.ControlForeground).Color;
		}

		/// <summary>
		/// Sets the base repository file path.
		/// </summary>
		public void SetBaseRepoFilePath(string path, bool causesChange)
		{
			// Nothing is raised when the path is unchanged. A change raises without a view update
			// or an undo entry.
			if (BaseRepoPath != path) {
				BaseRepoPath = path;
				if (causesChange) {
					RaiseRepositoryChanged(false, false);
				}
			}
		}

		/// <summary>
		/// Updates the complete content of the editor.
		/// </summary>
		public void UpdateContent()
		{
			// Calls from other threads are marshalled to the UI thread. Invoke blocks until
			// UpdateContent has run there, and the return stops a second run on the calling
			// thread.
			if (InvokeRequired)
			{
				//try to invoke method
				Invoke(new System.Windows.Forms.MethodInvoker(UpdateContent));
				return;
			}

			UpdateAll(true);
		}

		/// <summary>
		/// Marks the repository item with the specified error info. If the item cannot be
		/// matched, the displayed error info is cleared.
		/// </summary>
		/// <param name="entryId">Id of the repository item that threw the error.</param>
		/// <param name="entryPath">Absolute path to the repository item that threw the error.</param>
		/// <param name="capturedVarBindings">A collection containing the variable bindings for the resolved path at the time when the error occurred.</param>
		/// <param name="isReportError">True = normal error report, False = warning or info report</param>
		public void SetReportErrorInfos(Guid entryId, RxPath entryPath,
			IDictionary<string, string> capturedVarBindings, bool isReportError)
		{
			var entry = Repository[entryId];
			var errorInfoNode = FindNodeByEntry(repoTreeModel.Root, entry, null) as RepoTreeNode;
			// Warnings and info reports never mark a node; they always clear the current error
			// marking.
			if (errorInfoNode != null && isReportError) {
				var itemEntry = errorInfoNode.Tag as RepositoryEntry;
				// The entry is found by id, but its absolute path must also be similar to the
				// reported path. Otherwise the marking is cleared rather than placed on an entry
				// that has since moved.
				if (itemEntry != null && RxPath.IsSimilar(itemEntry.AbsolutePath, entryPath, out _, null)) {
					((RepositoryTreeModel)tvRepo.Model).CurrentErrorEntry = itemEntry;
					// The local errorInfoNode shadows the field, which is assigned only after both
					// checks pass.
					this.errorInfoNode = errorInfoNode;
					this.errorInfoNode.ShowErrorProvider = isReportError;
					this.errorInfoVarBindings = capturedVarBindings;
					tvRepo.Invalidate();
				} else {
					ClearReportErrorInfos();
				}
			} else {
				ClearReportErrorInfos();
			}
		}

		/// <summary>
		/// Method to add repo clipboard object to given IDataObject. The clipboard object
		/// for the given repository entries is created by the view model.
		/// </summary>
		/// <param name="dataObject">The IDataObject destination.</param>
		/// <param name="entries">The list of repository entries to include in the clipboard content.</param>
		/// <param name="images">The list of images to include in the clipboard content.</param>
		public void AddRepoClipboardObject(IDataObject dataObject, IList<RepositoryEntry> entries,
			List<KeyValuePair<string, CompressedImage>> images)
		{
			// The clipboard object is stored under its runtime type, so a paste must look it up by
			// the same type.
			var repoClipboardObject = ViewModel.CreateRepoClipboardObject(entries);
			dataObject.SetData(repoClipboardObject.GetType(), repoClipboardObject);
			// Images are stored under ImagesClipboardType only when a list is given.
			if (images != null) {
				dataObject.SetData(ImagesClipboardType, images);
			}
		}

		/// <summary>
		/// Manually trigger repository changed
		/// </summary>
		public void RaiseRepositoryChanged(bool doUpdate = true, bool updateUndo = true)
		{
			// Overloads without a reason report RepositoryChangeReason.Unknown.
			RaiseRepositoryChanged(doUpdate, updateUndo, RepositoryChangeReason.Unknown);
		}
		
		public void RaiseRepositoryChanged(bool doUpdate, bool updateUndo, RepositoryChangeReason reason) {
			ViewModel.OnRepositoryChanged(doUpdate, updateUndo, reason);
		}

		public void RaiseRepositoryChanged(bool doUpdate, bool updateUndo, RepositoryChangedEventArgs args, RepositoryChangeReason reason) {
			ViewModel.OnRepositoryChanged(doUpdate, updateUndo, args, reason);
		}

		/// <summary>
		/// Perform a drop of an ElementInfo into the repository editor. This may be useful, for
		/// example, to automatically add items to the repository, e.g. by drag and drop from a spy.
		/// </summary>
		/// <param name="info">The ElementInfo instance which should be dropped into the editor.</param>
		/// <param name="updateFolders">Defines whether folders should be updated when searching through the folders.</param>
		/// <param name="appendSelection">Determines whether the result selection should be appended to the selected items or override the selected items.</param>
		/// <returns>true if the drop was successful, false otherwise.</returns>
		public bool PerformDrop(ElementInfo info, bool updateFolders, bool appendSelection)
		{
			// No target node is given, so the drop goes inside the repository with the view model
			// choosing where. retVal can be set even when the drop fails. In that case the result
			// is still selected, but the tree gets focus only on success.
			bool successfulDrop = ViewModel.PerformDropWithTarget(info, null, null, DropData.DropPlace.Inside,
				updateFolders, out var retVal);

			if (retVal != null) {
				if (!appendSelection) {
					tvRepo.ClearSelection();
				}

				if (successfulDrop) {
					tvRepo.Focus();
				}

				SelectRepositoryItem(retVal, appendSelection);
			}

			return successfulDrop;
		}

		public bool PerformDropNoUpdate(ElementInfo info)
		{
			if (InvokeRequired) {
				// Cross-thread callers are marshalled to the UI thread, and the boxed result is
				// unboxed to bool.
				return (bool)Invoke((PerformDropDefaultInvoker)ViewModel.PerformDropNoUpdate, info);
			}

			return ViewModel.PerformDropNoUpdate(info);
		}

		/// <summary>
		/// Adds the selected element tree node and all its sub nodes, reporting progress to the dialog.
		/// </summary>
		/// <param name="info"></param>
		public void PerformDropInclChildren(ElementInfo info, ElementTreeAdv tree, AsynchDropElementsDialog aded)
		{
			// Each sub node is dropped without a repository update. One UpdateRepository is queued
			// with BeginInvoke after the loop, so a tree of N nodes costs one update instead of N.
			if (this.Repository != null && info != null) {
				using (Performance.ThreadScope(
					       30,
					       nameof(RepositoryEditor) + "." + nameof(PerformDropInclChildren),
					       null)) {
					using (new CacheSessionContext()) {
						aded?.UpdateText(global::Ranorex.Controls.Properties.Resources.RepositoryEditorFetchDialogGettingElements);

						//element tree node selected by user
						var rootNode = tree.TreeView.SelectedNode;

						var childList = tree.TreeModel.GetAllSubNodes(rootNode);
						var addedElementCount = 0;

						// Null children and nodes for which ElementInfo.Create returns null are
						// skipped and not counted, so addedElementCount can end below
						// childList.Count.
						foreach (var child in childList) {
							if (child != null) {
								var sel = ElementInfo.Create(child, false, true, "ElementTree");

								if (sel != null) {
									// Progress shows the count before the current element is
									// added, so the first element reads 0 of N and the last reads
									// N-1 of N.
									aded?.UpdateText(string.Format(
										                 global::Ranorex.Controls.Properties.Resources.
											                 RepositoryEditorFetchDialogMessage, addedElementCount,
										                 childList.Count, sel.Path));

									PerformDropNoUpdate(sel);

									addedElementCount++;
								}
							}
						}

						aded?.UpdateText(global::Ranorex.Controls.Properties.Resources.
							                 RepositoryEditorFetchDialogUpdatingRepo);

						BeginInvoke(new System.Windows.Forms.MethodInvoker(ViewModel.UpdateRepository));
						// The cached sub node list is cleared only after the update has been
						// queued.
						tree.TreeModel.ClearSubNodesList();
					}
				}
			}
		}

		/// <summary>
		/// Shows saving message box if changes have been made. Do not take any action if changes
		/// have not been made.
		/// </summary>
		/// <returns>Returns false if operation has been canceled.</returns>
		public bool CheckDirtyAndShowSaveDialog()
		{
			return ViewModel.CheckDirtyAndShowSaveDialog();
		}

		/// <summary>
		/// Shows saving message box if changes have been made and then shows the file dialog for loading
		/// a repository.
		/// </summary>
		/// <param name="filename">Returns the selected file name if successful.</param>
		/// <returns>Returns false if operation has been canceled.</returns>
		public bool SaveAndShowLoadRepositoryDialog(out string filename)
		{
			// filename stays null if the save prompt or the file dialog is cancelled. True is
			// returned only when a file was chosen.
			filename = null;

			if (!ViewModel.CheckDirtyAndShowSaveDialog()) {
				return false;
			}

			filename = ShowLoadRepositoryDialog();
			return filename != null;
		}

		/// <summary>
		/// Loads a repository instance from the specified file.
		/// </summary>
		/// <param name="filename">Path to the file from which a repository should be loaded.</param>
		/// <param name="catchErrors">Determines how load errors are handled: If this parameter is true, 
		/// errors are catched and a message box is displayed; If this parameter is false, 
		/// errors are catched and re-thrown within a <see cref="RanorexException"/>.</param>
		/// <returns>True if repository was successfully loaded, false otherwise.</returns>
		public bool LoadRepositoryFromFile(string filename, bool catchErrors = true)
		{
			// Loads by file name only, without a stream and without forcing a reload.
			return LoadRepositoryFromFile(filename, null, catchErrors, false);
		}

		/// <summary>
		/// Loads a repository from the given file or stream. If a repository with the same id
		/// is already loaded, its view model is reused and the <code>RepositoryLoaded</code> event
		/// is raised, unless a reload is forced.
		/// </summary>
		/// <param name="filename"> The repository file name.
		/// Set to null or empty if passing stream.</param>
		/// <param name="stream">The input stream that contains the repository.
		/// Set to null if passing file name.</param>
		/// <param name="catchErrors">Determines whether it should show load errors in a message box or propagate them.</param>
		/// <param name="forceReload">Determines whether it should force repository reload despite
		/// resolving a repoId for a repository already in memory.</param>
		/// <returns>True if repository was successfully loaded, false otherwise.</returns>
		public bool LoadRepositoryFromFile(string filename, Stream stream, bool catchErrors, bool forceReload = false)
		{
			try {
				// SetSynchronizedViewModel always runs first, even with forceReload set, so the
				// matching view model is switched in before a forced reload reads the file.
				// Without forceReload, a true result means no file is read and only
				// RepositoryLoaded is raised.
				if (SetSynchronizedViewModel(RepositoryViewModelService.ResolveRepoId(filename, stream)) && !forceReload) {
					// Already loaded an instance with the same repo id
					RepositoryLoaded?.Invoke(this, EventArgs.Empty);
				} else {
					ViewModel.LoadRepositoryFromFile(filename, stream);
				}
			} catch (Exception exception) {
				string errorText;
				string caption;
				// A missing file gets a message built without the file name. Other errors include
				// filename, which is null when loading from a stream.
				if (exception is FileNotFoundException) {
					errorText = string.Format(global::Ranorex.Controls.Properties.Resources.RepositoryEditorLoadError1A,
						ExceptionHelper.GetExceptionFullMessage(exception));
					caption = global::Ranorex.Controls.Properties.Resources.RanorexRepositoryEditorLabel;
				} else {
					errorText = string.Format(global::Ranorex.Controls.Properties.Resources.RepositoryEditorFileLoadError2A,
						filename, ExceptionHelper.GetExceptionFullMessage(exception));
					caption = global::Ranorex.Controls.Properties.Resources.RepositoryEditorFileLoadErrorTitle;
				}

				if (catchErrors) {
					MessageBox.Show(errorText, caption, MessageBoxButtons.OK, MessageBoxIcon.Error);
					return false;
				}

				// With catchErrors false, the error is rethrown as a RanorexException that keeps
				// the original exception as its inner exception.
				throw new RanorexException(errorText, exception);
			}

			return true;
		}

		/// <summary>
		/// Select repository item and make the entry visible in the tree.
		/// </summary>
		/// <param name="item"></param>
		public void SelectRepositoryItem(RepositoryEntry item, bool appendSelection)
		{
			SelectRepositoryItem(item, null, appendSelection);
		}
	}
}
