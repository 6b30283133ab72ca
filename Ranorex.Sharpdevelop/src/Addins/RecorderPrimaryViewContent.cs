using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;

using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Debugging;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Services;
using Ranorex.Addins;
using Ranorex.Controls;
using Ranorex.Controls.Data.ViewModels;
using Ranorex.Controls.WinFormsTheme;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;
using static Ranorex.Core.RxTelemetry;
using Ranorex.Sharpdevelop;
using Ranorex.Sharpdevelop.RxDataBindingPad;

namespace Ranorex.Addins
{
    /// <summary>
    /// The Ranorex recorder primary view content used for opening a Ranorex recording.
    /// </summary>
    public class RecorderPrimaryViewContent : AbstractViewContentWithRepository, IHasDataBindingInfo
    {
        private readonly RecorderControl control = new RecorderControl();

        static RecorderPrimaryViewContent()
        {
            Controls.ItemRecorder.GetActiveInstance += ItemRecorder_GetActiveInstance;
        }

        // Called for each new ViewContent instance.
        private RecorderPrimaryViewContent(OpenedFile primaryFile)
            : base(primaryFile)
        {
        }

        /// <summary>
        /// Gets the recorder primary view content control. 
        /// </summary>
        public override object Control
        {
            get { return control; }
        }

        /// <summary>
        /// Recording recordTable is loaded and valid.
        /// </summary>
        public override bool IsLoaded
        {
            get
            {
                return isLoaded;
            }
            protected set
            {
                if (value != isLoaded)
                {
                    ItemRecorder.RecordReplayEnabled = !DebuggerService.CurrentDebugger.IsDebugging;
                    ItemRecorder.IsReadOnly = IsReadOnly;
                    RepositoryEditor.IsReadOnly = IsReadOnly;
                }
                
                isLoaded = value;
            }
        }

        /// <summary>
        /// Gets the item recorder control.
        /// </summary>
        public ItemRecorder ItemRecorder
        {
            get { return control.itemRecorder; }
        }

        /// <summary>
        /// Gets the currently bound repository SharpDevelop File project item. 
        /// </summary>
        /// <value>
        /// The SharpDevelop project file item of the assigned repository code file. <c>null</c> if no
        /// repository is assigned.
        /// </value>
        internal FileProjectItem RepositoryFpi
        {
            get
            {
                FileProjectItem repoFpi = null;
                // only repo code is unbound
                if (RecordingFpi != null && !RecordTable.IsRepositoryEmbedded)
                    RepoRefResolver.TryResolveForDependentUponID(RecordingFpi, out repoFpi, false);
                return repoFpi;
            }
        }

        internal RecordTable RecordTable
        {
            get { return ItemRecorder.CurrentRecordTable; }
        }

        internal override sealed RepositoryEditor RepositoryEditor
        {
            get { return ItemRecorder?.RepositoryEditor; }
        }

        internal override ElementRepository Repository
        {
            get { return RecordTable.Repository; }
        }

        internal override String RepositoryFileName
        {
            get { return RecordTable.Repository.FileName; }
        }

        private FileProjectItem RecordingFpi
        {
            get
            {
                return PrimaryFpi;
            }
        }

        /// <summary>
        /// Returns a new RecorderPrimaryViewContent instance.
        /// </summary>
        /// <param name="primaryFile">The OpenedFile instance with which to initialize this view content.</param>
        /// <returns>The new RecorderPrimaryViewContent instance.</returns>
        public static RecorderPrimaryViewContent Create(OpenedFile primaryFile)
        {
            var recorder = new RecorderPrimaryViewContent(primaryFile);
            recorder.Init();

            if (LoggingService.IsTraceEnabled)
                LoggingService.Trace("New RecorderPrimaryViewContent");

            if (primaryFile == null)
                throw new ArgumentNullException("primaryFile");

            recorder.control.CreateControl();
            recorder.TabPageText = "Recorder";

            // register Recorder events
            recorder.ItemRecorder.RecordingLoaded += recorder.PrimaryFileLoaded;
            recorder.RepositoryEditor.repoSelectionOpenFileMenuItem.Click += recorder.repoSelectionOpenFileMenuItem_Click;
            recorder.RepositoryEditor.repoSelectionNewRepoMenuItem.Click += recorder.repoSelectionNewRepoMenuItem_Click;
            recorder.RepositoryEditor.repoSelectionEmbedMenuItem.Click += recorder.repoSelectionEmbedMenuItem_Click;
            recorder.RepositoryEditor.repoSelectionDropDown.DropDownOpening += recorder.repoSelectionDropDown_DropDownOpening;
            recorder.RepositoryEditor.repoSelectionDropDown.DropDownClosed += recorder.repoSelectionDropDown_DropDownClosed;

            recorder.ItemRecorder.RecordingChanged += recorder.itemRecorder_RecordingChanged;
            recorder.ItemRecorder.BoundUserCodeRepositoryItemsRequested += recorder.OnBoundUserCodeRepositoryItemsRequested;
            recorder.ItemRecorder.ReplayStopped += recorder.ItemRecorder_ReplayStopped;

            recorder.ItemRecorder.ReplayRunnerRequested += recorder.ItemRecorder_ReplayRunnerRequested;
            recorder.ItemRecorder.MoveToNewRecordingMenuItem.Click += recorder.MoveToNewRecordingMenuItem_Click;          
            return recorder;
        }

        /// <summary>
        /// Updates the Databinding PadContent View.
        /// </summary>
        public void UpdateDataBindingInfo()
        {
            // only update if not executing in LoadSolutionProjectsThread
            if (ParserService.LoadSolutionProjectsThreadRunning)
                DataBindingPadViewModel.CreateEmptyDataBindingModel();
            else
                if (ItemRecorder != null) ItemRecorder.UpdateDataBindingPadView();
        }

        /// <summary>
        /// Load the specified view content
        /// </summary>
        public override void Load(OpenedFile file, Stream stream)
        {
            base.Load(file, stream);

            UpdateViewHeader(!DebuggerService.CurrentDebugger.IsProcessRunning);
        }

        /// <summary>
        /// Dispose the recorder primary view content.
        /// </summary>
        public override void Dispose()
        {
            // stop the recording at first
            if (ItemRecorder != null) ItemRecorder.Stop();
            IsDisposing = true;
            if (HasProject && RecordTable.IsDirty)
            {
                PrimaryFpi.DependentUponID = System.String.Empty;
                RecRepoCodeGenerator.Instance.Enqueue(PrimaryFpi, false, true);
            }

            base.Dispose();
            control.Dispose();
            RxDataBindingPad.UpdateDataBindingForActiveContent();
        }

        /// <summary>
        /// Creates a new recorder primary view content navigation point.
        /// </summary>
        /// <returns>The recorder primary view content navigation point.</returns>
        public override INavigationPoint BuildNavPoint()
        {
            string displayName;

            SelectedData[] entries = itemsSelectable.SelectedDataEntries;
            int[] selectedRows = entries.Select(i => i.Index).ToArray();

            if (entries.Length == 0)
                displayName = "No selection";
            else if (entries.Length == 1)
            {
                var record = (RecordItem)entries[0].Data;
                displayName = (entries[0].Index + 1) + " : " + record.DisplayName;
                var actionItem = record as IBindToRepository;
                string repoItemName = actionItem?.RepoItemInfo?.Entry?.Name;
                if (!String.IsNullOrEmpty(repoItemName))
                    displayName += " - action on: " + repoItemName;
            }
            else
            {
                IEnumerable<int> indices = selectedRows.Select((i) => { i++; return i; });
                displayName = String.Join(", ", indices) + " : <Multiple Selection>";
            }
            return new RxViewNavigationPoint(selectedRows, PrimaryFileName, displayName);
        }

        /// <summary>
        /// Returns the file name of the repository code file opened in the <paramref name="project"/>.
        /// This implementation is necessary for the embedded repository recorder instances anf for the
        /// simple existing bound <c>FileProjectItem</c>s
        /// </summary>
        /// <param name="project">An IProject instance to return the repository code file name for. <c>null</c> 
        /// to search for the file name accross all projects.</param>
        /// <returns>
        /// The file name of the repository code file opened in <paramref name="project"/>. <c>null</c> if 
        /// the repository file is not opened in a bound FileProjectItem.
        /// </returns>
        public override String GetRepositoryCodeFileName(IProject project)
        {
            if (IsRepositoryEmbedded)
                return RepositoryUtil.GetRepositoryCodeFileName(RecordTable, project);
            else
                return base.GetRepositoryCodeFileName(project);
        }

        internal override void UpdateIsDirty()
        {
            // only update dirty state if we are loaded
            if (IsLoaded)
            {
                if (IsRepositoryEmbedded)
                {
                    PrimaryFile.IsDirty = ItemRecorder.IsDirty;
                }
                else
                {
                    UpdateRecordTableIsDirty();
                    UpdateRepositoryIsDirty();
                }
            }
        }

        #region Debugger/detached runner Events

        protected override void OnDebuggerService_RunDetachedStarted(object sender, EventArgs e)
        {
            UpdateViewHeader(false);
            base.OnDebuggerService_RunDetachedStarted(sender, e);
        }

        protected override void OnDebuggerService_RunDetachedStopped(object sender, EventArgs e)
        {
            UpdateViewHeader(true);
            base.OnDebuggerService_RunDetachedStopped(sender, e);
        }

        protected override void OnDebuggerService_DebugStarted(object sender, EventArgs e)
        {
            LockRecorder();
            base.OnDebuggerService_DebugStarted(sender, e);
        }

        protected override void OnDebuggerService_DebugStopped(object sender, EventArgs e)
        {
            UnlockRecorder();
            base.OnDebuggerService_DebugStopped(sender, e);
        }

        #endregion

        protected override void UpdateHostMode()
        {
            base.UpdateHostMode();
            if (RepositoryEditor != null)
            {
                ItemRecorder.HostMode = RepositoryEditor.HostMode;
            }
        }

        protected override void UpdateRepositoryIsDirty()
        {
            // do nothing if we don't have a repository
            if (PrimaryFile == null
                || !IsLoaded
                || (SwitchOperationState != RepositoryBindingSwitchOperation.OperationState.None
                    && SwitchOperationState != RepositoryBindingSwitchOperation.OperationState.Success))
                return;

            if (IsRepositoryEmbedded)
            {
                UpdateRecordTableIsDirty();
                return;
            }

            // is repository open in another view?
            // do not update dirty if this recorder primary view content is unloaded or unloading
            foreach (OpenedFile f in Files)
            {
                if (f.FileName.ToString().Equals(RepositoryFileName, StringComparison.InvariantCultureIgnoreCase))
                {
                    if (f.CurrentView != this && (f.CurrentView is AbstractViewContentWithRepository))
                        break;

                    f.IsDirty = Repository.IsDirty;
                    return;
                }
            }
        }

        protected override void UpdateContent()
        {
            if (ItemRecorder != null)
                ItemRecorder.UpdateContent();
            base.UpdateContent();
        }

        #region RepositoryrSelectionGui events

        private static ItemRecorder ItemRecorder_GetActiveInstance()
        {
            return ((WorkbenchSingleton.Workbench.ActiveViewContent as RecorderPrimaryViewContent))?.ItemRecorder;
        }

        private static void Runner_ReplayStopped(object sender, ReplayStoppedEventArgs e)
        {
            ((ReplayRunnerBase)sender).ReplayStopped -= Runner_ReplayStopped;

            ((IDisposable)sender).Dispose();
        }

        private void UpdateViewHeader(bool enabled)
        {
            ItemRecorder.RecordReplayEnabled = enabled;
        }

        /// <summary>
        /// Called after the recorder primary file has finished its loading.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void PrimaryFileLoaded(object sender, EventArgs e)
        {
            UpdateContent();
            // do not call UpdateRecordTableIsDirty, Files may be loaded by this time!
            IsLoaded = true;
            UpdateIsDirty();
        }

        private void ItemRecorder_ReplayStopped(object sender, ReplayStoppedEventArgs eventArgs)
        {
            if (!HasProject)
            {
                var runner = sender as IReplayRunner;
                if (runner != null && File.Exists(runner.LogFileName))
                {
                    FileService.OpenFile(runner.LogFileName);
                }
            }
        }
        
        private List<RepositoryEntry> OnBoundUserCodeRepositoryItemsRequested()
        {
            List<RepositoryEntry> referencedItems;
            if (HasProject)
            {
                string repoFileName = IsRepositoryEmbedded ? PrimaryFileName : RepositoryFileName;
                var repoCodeFileName = GetRepositoryCodeFileName(Project);
                Project.FindFile(repoFileName);
                string repoCodeFile = CodeGenUtil.GetFullPathForCodeFile(Project, repoCodeFileName, repoFileName);
                string userCodeFile = RecorderUtil.GetOrCreateUserCodeFileName(ItemRecorder.CurrentRecordTable, false);
                referencedItems = RepoEntryCodeReferencesCache.GetReferencedEntries(Repository, repoCodeFile, userCodeFile);
            }
            else
                referencedItems = new List<RepositoryEntry>();
            return referencedItems;
        }

        #endregion

        private void repoSelectionEmbedMenuItem_Click(object sender, EventArgs e)
        {
            EmbedRepository();
        }

        private void repoSelectionOpenFileMenuItem_Click(object sender, EventArgs e)
        {
            BindToExistingFile();
        }

        // cleanup repo dropdown items after closing
        private void repoSelectionDropDown_DropDownClosed(object sender, EventArgs e)
        {
            RemoveRepositoryDropDownItems();
        }

        // make sure that we have a list of repositories
        private void repoSelectionDropDown_DropDownOpening(object sender, EventArgs e)
        {
            // show repository drop-down list in a Ranorex project
            if (HasProject)
            {
                ToolStripDropDownButton dropDown = (ToolStripDropDownButton)sender;
                // fetch all repository code files
                List<FileProjectItem> repFpis = FpiUtil.FindAllRepoFpis();
                HashSet<string> addedFiles = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                // sort by project name and file name
                repFpis.Sort((fpi1, fpi2) =>
                {
                    int comp = String.Compare(fpi2.Project.Name, fpi1.Project.Name, StringComparison.Ordinal);
                    if (comp == 0)
                        comp = String.Compare(Path.GetFileName(fpi2.FileName), Path.GetFileName(fpi1.FileName),
                            StringComparison.Ordinal);
                    return comp;
                });
                // foreach fpi in simple list
                //   if not recorder's repository fpi and fpi's project equals the primary fpi's project
                //     add the file name and the project name in paranthesis to list; add tooltip text: the file project item's filename
                foreach (FileProjectItem fpi in repFpis)
                {
                    if (fpi.FileName != RepositoryFileName
                        && !addedFiles.Contains(fpi.FileName)
                        && fpi.Project.IdGuid == Project.IdGuid) // same project guid as the recorder
                    {
                        AddFpiToDropDownList(dropDown, fpi, addedFiles);
                    }
                }

                // foreach fpi in simple list
                foreach (FileProjectItem fpi in repFpis)
                {
                    if (!fpi.IsLink
                        && (fpi.FileName != RepositoryFileName || ProjectService.FindFileByID(PrimaryFpi.DependentUponID) == null)
                        && fpi.Project.IdGuid != Project.IdGuid
                        && !addedFiles.Contains(fpi.FileName)) // different project guid as the recorder
                    {
                        AddFpiToDropDownList(dropDown, fpi, addedFiles);
                    }
                }
                if (dropDown.DropDownItems[0] is ToolStripSeparator)
                {
                    dropDown.DropDownItems[0].Visible = false;
                }

                WinFormsThemeManager.Apply(dropDown.Owner, true);
            }
        }

        // file name (project name)
        private void AddFpiToDropDownList(ToolStripDropDownButton dropDown, FileProjectItem repFpi,
            HashSet<string> addedFiles)
        {
            addedFiles.Add(repFpi.FileName);

            string projectName = repFpi.Project.Name;
            var dir = Path.GetDirectoryName(repFpi.VirtualName);
            if (!String.IsNullOrEmpty(dir))
                projectName = Path.Combine(projectName, dir);
            var item = new ToolStripMenuItem(String.Format("{0} ({1})", Path.GetFileNameWithoutExtension(repFpi.FileName), projectName));
            item.Tag = repFpi;
            item.ToolTipText = repFpi.FileName;
            item.Image = dropDown.Image;
            item.Click += RepositorySelectionMenuItem_Click;

            dropDown.DropDownItems.Insert(0, item);
        }

        private void RepositorySelectionMenuItem_Click(object sender, EventArgs e)
        {
            Client.Track(Events.SwitchAssignedRepository.Event(Events.SwitchAssignedRepository.Trigger.SwitchToExisting));
            var fpi = ((ToolStripMenuItem) sender).Tag as FileProjectItem;
            if (fpi != null)
                SetNewRepository(fpi);
        }

        private void RemoveRepositoryDropDownItems()
        {
            var removeItems = new List<ToolStripItem>(10);
            foreach (ToolStripItem item in RepositoryEditor.repoSelectionDropDown.DropDownItems)
            {
                if (item.Tag is FileProjectItem)
                    removeItems.Add(item);
            }

            foreach (ToolStripItem item in removeItems)
            {
                RepositoryEditor.repoSelectionDropDown.DropDownItems.Remove(item);
            }
        }

        // new repo, bind view (save only) & open repo item in new view (open), update menu
        private void repoSelectionNewRepoMenuItem_Click(object sender, EventArgs e)
        {
            Client.Track(Events.SwitchAssignedRepository.Event(Events.SwitchAssignedRepository.Trigger.NewRepository));
            ProjectBrowserPad.Instance.ProjectBrowserControl.FindAndSelectFileNode(PrimaryFileName, Project);
            FileProjectItem fpi = RepositoryUtil.AddNewRepositoryItem();
            // open code item
            if (fpi != null && FileService.OpenFile(fpi.FileName, false) != null)
            {
                // this is necessary to fixup UI problems caused by loading
                // modal dialog "Re-enable code analysis tasks?
                WorkbenchWindow.SelectWindow();
                SetNewRepository(fpi);
            }
        }
        
        private void MoveToNewRecordingMenuItem_Click(object sender, EventArgs e)
        {
            var primaryViewContent = AddRecorderItemCommand.AddNewRecording();
            FileProjectItem recordingFpi = null;
            recordingFpi = primaryViewContent.FirstOrDefault((f) => f.IsRecording);
            if (recordingFpi != null)
            {
                var newRecView = RecorderUtil.GetOpenedRecordingViewContent(recordingFpi.FileName);
                if (newRecView != null)
                {
                    IList<RecordItem> moveItems;
                    var itemData = ItemRecorder.GetDataObjectForSelectedItems(out moveItems);
                    ItemRecorder.RemoveRecorderItems(moveItems);
                    ItemRecorder.SelectRecordingItem(-1);
                    ItemRecorder.CurrentRepository.SaveToFile(false);

                    if (newRecView.IsLoaded)
                    {
                        MoveSelectedItemsToNewRecording(newRecView, itemData);
                        return;
                    }
                    EventHandler newRecViewLoaded = null;
                    newRecViewLoaded = (a, b) =>
                    {
                        newRecView.Loaded -= newRecViewLoaded;
                        MoveSelectedItemsToNewRecording(newRecView, itemData);
                    };
                    newRecView.Loaded += newRecViewLoaded;
                }
            }
        }

        private void MoveSelectedItemsToNewRecording(RecorderPrimaryViewContent newRecordingView, IDataObject itemData)
        {
            if (newRecordingView != null)
            {
                BindViewToThisRepoitory(newRecordingView);
                var recorder = newRecordingView.ItemRecorder;
                recorder.InsertItemsFromClipboardData(itemData);
                var moveRecTable = recorder.CurrentRecordTable;
                moveRecTable.SpeedFactor = RecordTable.SpeedFactor;
                moveRecTable.RepeatCount = RecordTable.RepeatCount;
                moveRecTable.RecordingMode = RecordTable.RecordingMode;
                moveRecTable.ReplayEnableTurboMode = RecordTable.ReplayEnableTurboMode;
                newRecordingView.UpdateContent();
            }
        }

        private void ItemRecorder_ReplayRunnerRequested(object sender, ReplayRunnerRequestArgs e)
        {
            if (HasProject)
            {
                e.Runner = new RxStudioReplayRunner(RecordTable, Project);
                e.Runner.ReplayStopped += Runner_ReplayStopped;
            }
        }

        private void LockRecorder()
        {
            if (ItemRecorder != null)
            {
                UpdateViewHeader(false);
                ItemRecorder.IsReadOnly = true;
            }
        }

        private void UnlockRecorder()
        {
            UpdateViewHeader(true);
            ItemRecorder.IsReadOnly = IsReadOnly;
        }

        private void itemRecorder_RecordingChanged(object sender, EventArgs e)
        {
            // return directly if we are unloaded or unloading
            if (!IsLoaded || DisposedOrDisposing)
                return;

            UpdateFileConfig();
            UpdateRecordTableIsDirty();
        }

        private void UpdateRecordTableIsDirty()
        {
            // only update PrimaryView dirty state if the view is loaded
            if (PrimaryFile != null && IsLoaded)
            {
                PrimaryFile.IsDirty = IsRepositoryEmbedded ? ItemRecorder.IsDirty : RecordTable.IsDirty;
            }
        }
    }
}
