/*
 * Keeps code generated from recordings and repositories in step with the IDE by hooking workbench,
 * project, parser, recorder and repository events and handing the affected file project items to
 * one shared code generator. Run subscribes only to solution-init and workbench-created;
 * Workbench_Created wires the remaining handlers, and solution init attaches to views already open
 * and enqueues every repository and unbound recording. Open views get RepositoryChanged and
 * RecordingChanged handlers once loaded, and these are unhooked when the view closes; each change
 * enqueues the view's primary item. Before a Build or Rebuild, PreBuildHandler enqueues the
 * project's items and reports the pre-build result only after the generator signals completion,
 * judging failure by error tasks for files in the project. Further handlers resolve user-code
 * methods and bodies, image-store files and a project's recent user-code selections.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Ranorex.Controls;
using Ranorex.Controls.Repository;
using Ranorex.Core;
using Ranorex.Core.Data;
using Ranorex.Core.Recorder;
using Ranorex.Sharpdevelop;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Commands;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Dom.NRefactoryResolver;
using ICSharpCode.SharpDevelop.SourceControl;
using System.ComponentModel.Design;
using Ranorex.Core.Repository;

namespace Ranorex.Addins
{
    /// <summary>
    /// Command whose Run only registers startup hooks; all of its state is the two static
    /// singletons, so every handler works against one generator and one resolver for the whole
    /// session.
    /// </summary>
    public class CodeGenMonitor : AbstractCommand
    {
#region Constants
#endregion // Constants

#region Variables
        /// <summary>
        /// Shared resolver used only to check that an added recording's repository reference
        /// resolves.
        /// </summary>
        static readonly RepositoryReferenceResolver repoRefResolver = RepositoryReferenceResolver.Instance;
        /// <summary>
        /// Shared generator; every Enqueue in this class goes here, and its Busy flag and
        /// CodeGenComplete event drive the pre-build wait in PreBuildHandler.
        /// </summary>
        static readonly RecRepoCodeGenerator recRepoGenerator = RecRepoCodeGenerator.Instance;
#endregion // Variables

#region Functions
        #region Public

        /// <summary>
        /// Forwards the generator's Busy flag, the same flag PreBuildHandler checks to decide
        /// whether to complete at once or wait for CodeGenComplete.
        /// </summary>
        public static bool Busy
        {
            get
            {
                return recRepoGenerator.Busy;
            }
        }
        /// <summary>
        /// Enqueues the project's repository items first, then its recordings not bound to a
        /// repository, passing the three flags unchanged to both calls. No binding check runs here,
        /// so callers that need one call PreUpdateAllCodeSetup first, as
        /// HandleProjectService_ProjectAddedAsynch does.
        /// </summary>
        public static void UpdateAllCodeInProject( IProject project, bool versionCheckRequired, bool forceCodeGen, bool genCodeForClosedRecordings )
        {
            recRepoGenerator.Enqueue(project.FindAllRepoFpis(), versionCheckRequired, forceCodeGen, genCodeForClosedRecordings);
            recRepoGenerator.Enqueue(project.FindAllUnBoundRecFpis(), versionCheckRequired, forceCodeGen, genCodeForClosedRecordings);
        }
        /// <summary>
        /// Stops running generation and checks bindings first, then enqueues every repository and
        /// unbound recording in the solution with version check on, generation not forced and
        /// closed recordings included.
        /// </summary>
        public static void UpdateAllCodeInSolution( )
        {
            PreUpdateAllCodeSetup();
            recRepoGenerator.Enqueue(FpiUtil.FindAllRepoFpis(), true, false, true);
            recRepoGenerator.Enqueue(FpiUtil.FindAllUnBoundRecFpis(), true, false, true);
        }

        /// <summary>
        /// The remaining IDE events are reached through the workbench, so they are only subscribed
        /// once Workbench_Created runs.
        /// </summary>
        public override void Run()
        {
            FileService.SolutionInitCompleted += new EventHandler(FileService_SolutionInitCompleted);

            WorkbenchSingleton.WorkbenchCreated += new EventHandler(Workbench_Created);
        }

        /// <summary>
        /// An internal repository is stored in its primary file, so only that file's item is
        /// enqueued; an external repository file can be included by several projects, so every item
        /// with its file name is enqueued. Any exception is logged and swallowed, so callers never
        /// see it.
        /// </summary>
        internal static void EnqueueRepository(IProject project, ElementRepository repository, string primaryFileName, bool versionCheckRequired, bool forceCodeGen)
        {
            try {
                if (repository.IsInternal) {
                    FileProjectItem primaryFpi = project.FindFile(primaryFileName);
                    recRepoGenerator.Enqueue(primaryFpi, versionCheckRequired, forceCodeGen);
                } else {
                    recRepoGenerator.Enqueue(FpiUtil.FindAllFileProjectItems(repository.FileName), versionCheckRequired, forceCodeGen);
                }
            } catch (Exception e) {
                LoggingService.Error(e);
            }
        }
        #endregion // Public

        #region Private
        /// <summary>
        /// A view is usable only if it exists, is not disposed or disposing, and has a primary
        /// file.
        /// </summary>
        static bool IsViewValid(AbstractViewContentWithRepository viewWithRepo)
        {
            return viewWithRepo != null && !viewWithRepo.DisposedOrDisposing && viewWithRepo.PrimaryFile != null;
        }
        /// <summary>
        /// Returns true when generation may run for the view: usable, part of a project, loaded,
        /// and its primary file not currently being saved, so change events raised during a save
        /// enqueue nothing.
        /// </summary>
        static bool IsViewInvalidCodeGenState(AbstractViewContentWithRepository viewWithRepo)
        {
            return IsViewValid(viewWithRepo) && viewWithRepo.HasProject && viewWithRepo.IsLoaded && !viewWithRepo.PrimaryFile.InSaveOperation;
        }
        /// <summary>
        /// The generator is stopped before the binding check so queued work does not run against
        /// bindings that are being corrected. A failed check is shown to the user but does not stop
        /// the caller from enqueuing afterwards.
        /// </summary>
        private static void PreUpdateAllCodeSetup( )
        {
            recRepoGenerator.StopCodeGen();
            try {
                RepositoryUtil.EnsureRepositoryFpiIdConsistency();
            } catch (Exception exc) {
                MessageService.ShowException(exc, "An unexpected error has occurred while attempting to validate the recording-repository bindings.");
            }
        }
        /// <summary>
        /// Raised by a view that finishes loading after it was opened; a sender of another type
        /// becomes null and AttachToLoadedView ignores it.
        /// </summary>
        private static void View_Loaded(object sender, EventArgs e)
        {
            AttachToLoadedView(sender as AbstractViewContentWithRepository);
        }
        /// <summary>
        /// Only views that pass the code-generation state check are unhooked and handled; other
        /// closed views fall through untouched.
        /// </summary>
        private static void Workbench_ViewClosed(object sender, ViewContentEventArgs e)
        {
            AbstractViewContentWithRepository viewWithRepo = e.Content as AbstractViewContentWithRepository;
            if( IsViewInvalidCodeGenState(viewWithRepo) ) {
                viewWithRepo.ViewRepositoryChanged -= View_RepositoryChanged;
                viewWithRepo.Loaded             -= View_Loaded;
                if( viewWithRepo is RecorderPrimaryViewContent ) {
                    var recorderView = viewWithRepo as RecorderPrimaryViewContent;
                    var itemRecorder = recorderView.ItemRecorder;
                    // Unhooking here pairs with the subscription in AttachToLoadedView so a closed
                    // recorder no longer enqueues work.
                    itemRecorder.RecordingChanged -= viewWithRepo_RecordingChanged; 
                    // store unapplied user code method signatures
                    if( viewWithRepo.PrimaryFile.IsDirty && File.Exists(viewWithRepo.PrimaryFileName) ) {
                        // For a dirty recording whose file exists on disk, the saved file's table
                        // and a clone of the recorder's current table are passed to
                        // UpdateUserCodeMethodSignatures; any failure is ignored, as the comment
                        // below explains.
                        try {
                            var savedRecroTable      = RecordTable.CreateFromFile(viewWithRepo.PrimaryFileName);
                            var recorderRecordTable  = (RecordTable)itemRecorder.CurrentRecordTable.Clone();
                            CodeGenUtil.UpdateUserCodeMethodSignatures(savedRecroTable, recorderRecordTable);
                        } catch( Exception ) { 
                            // Do nothing related to failing to update the variable list when a recording is closed.
                            //
                            //  Failure to update variable list would not break the recovery system. 
                            //  Also, Recording might have not valid XML yet give exception when closed (this happen on a clean rx with new recording running unit-test)
                        }
                    }
                }
                // A view closed with unsaved changes still gets its primary item enqueued, with no
                // version check and generation forced.
                if (viewWithRepo.IsDirty)
                {
                    FileProjectItem fpi = viewWithRepo.PrimaryFpi;
                    recRepoGenerator.Enqueue(fpi, false, true);
                }
            }
        }
        /// <summary>
        /// Removing each handler before adding it keeps exactly one subscription, since this runs
        /// both from AttachToOpenViews and from View_Loaded and removing an absent handler does
        /// nothing.
        /// </summary>
        private static void AttachToLoadedView(AbstractViewContentWithRepository viewWithRepo)
        {
            if( IsViewValid(viewWithRepo) ) {
                // Remove existing event handlers
                viewWithRepo.ViewRepositoryChanged -= View_RepositoryChanged;
                // Add event handlers
                viewWithRepo.ViewRepositoryChanged += View_RepositoryChanged;
                
                // Only recorder views also raise RecordingChanged, through their item recorder.
                var recorder = viewWithRepo as RecorderPrimaryViewContent;
                if( recorder != null ) {
                    recorder.ItemRecorder.RecordingChanged -= viewWithRepo_RecordingChanged;
                    recorder.ItemRecorder.RecordingChanged += viewWithRepo_RecordingChanged;
                }
            }
        }
        /// <summary>
        /// A loaded view is attached at once; otherwise attachment waits for its Loaded event,
        /// again removed before being added so repeated calls do not stack handlers.
        /// </summary>
        private static void AttachToOpenView(AbstractViewContentWithRepository viewWithRepo)
        {
            if( viewWithRepo != null ) {
                if( viewWithRepo.IsLoaded ) {
                    AttachToLoadedView(viewWithRepo);
                } else {
                    viewWithRepo.Loaded -= View_Loaded;
                    viewWithRepo.Loaded += View_Loaded;
                }
            }
        }
        private static void Workbench_ViewOpened(object sender, ViewContentEventArgs e)
        {
            // Views that are not repository views become null here and are skipped.
            AttachToOpenView( e.Content as AbstractViewContentWithRepository);
        }

        // Respond to SharpDevelop events
        private static void FileService_FileRenamed(object sender, FileRenameEventArgs e)
        {
            // Only a rename of the currently open solution file is passed on; every other rename
            // is ignored.
            if( e.SourceFile == ProjectService.OpenSolution.FileName ) {
                SharpDevelopHelper.RenamedRxSlnToSln(e, null);
            }
        }
        private static void ProjectService_SolutionLoading(object sender, EventArgs e)
        {
            // Reinstalled on every solution load; the repository view model calls it to get the
            // active recorder.
            RepositoryViewModel.OnCurrentRecorderRequestHandler =  OnCurrentRecorderRequestHandler;
        }
        private static ItemRecorder OnCurrentRecorderRequestHandler()
        {
            // Null whenever the active view is not a recorder view, including when no view is
            // active.
            return WorkbenchSingleton.Workbench.ActiveViewContent is RecorderPrimaryViewContent recPrVC ? recPrVC.ItemRecorder : null;
        }
        private static void ParserService_ParseInformationUpdated(object sender, ParseInformationEventArgs e)
        {
            // Files outside any project and generated recording or repository code files are
            // skipped; for the rest, argument items are updated through SafeThreadAsyncCall with
            // the parse arguments and the item.
            var fpi = ProjectService.FindFile(e.FileName);
            if( fpi != null && !fpi.IsRecCodeOrRepCodeFpi() ) {
                WorkbenchSingleton.SafeThreadAsyncCall<ParseInformationEventArgs, FileProjectItem>(RecorderUtil.UpdateIArgumentsItems, e, fpi);
            }
        }
        private static void ProjectService_SolutionSaved(object sender, SolutionEventArgs e)
        {
            // Runs after each solution save, as it also does once at solution init.
            SharpDevelopHelper.CopyRxSlnToSln();
        }

        private static void FileService_SolutionInitCompleted(object sender, EventArgs e)
        {
            // Views opened before Workbench_Created subscribed ViewOpened would otherwise never be
            // attached, so open views are attached here before the full solution update.
            SharpDevelopHelper.CopyRxSlnToSln();
            AttachToOpenViews();
            UpdateAllCodeInSolution();
        }

        private static void AttachToOpenViews()
        {
            // The workbench's view collection is walked; each entry is cast and non-repository
            // views end up as null, which AttachToOpenView ignores.
            foreach( IViewContent viewContent in WorkbenchSingleton.Workbench.ViewContentCollection ) {
                AttachToOpenView(viewContent as AbstractViewContentWithRepository);
            }
        }
        private static void ProjectService_ProjectAdded(object sender, ProjectEventArgs e)
        {
            // NOTES: Execute async to not delay SharpDevelop opening the project and displaying the new project node in the project browser window.
            WorkbenchSingleton.SafeThreadAsyncCall<ProjectEventArgs>(1000, HandleProjectService_ProjectAddedAsynch, e);
        }
        /// <summary>
        /// Runs one second after the project is added: binding check first, then the whole project
        /// with version check, no forced generation and closed recordings included.
        /// </summary>
        private static void HandleProjectService_ProjectAddedAsynch(ProjectEventArgs e)
        {
            PreUpdateAllCodeSetup();
            UpdateAllCodeInProject(e.Project, true, false, true);
        }

        private static void ProjectService_ProjectItemAdded(object sender, ProjectItemEventArgs e)
        {
            // Only recording or repository items whose file exists on disk are handled; all other
            // added items pass through untouched.
            FileProjectItem addedFpi = e.ProjectItem as FileProjectItem;
            if( addedFpi.IsRecOrRepoFpi() && File.Exists(addedFpi.FileName) ) {
                var openedFile = FileService.GetOpenedFile( addedFpi.FileName );
                if( openedFile != null && openedFile.InLoadOperation) {
                    // Skip all added/link repository/recording file items while
                    // solution is being loaded (i.e., they will be handled later).
                    return;
                }
                // While a binding-switch operation is in progress for the file, nothing is done
                // here.
                if( RepositoryBindingSwitchOperation.GetState(addedFpi.FileName) == RepositoryBindingSwitchOperation.OperationState.None ) {
                    // For a plain add, a recording whose repository reference does not resolve to
                    // OK is dropped without enqueuing.
                    if( e.Reason == ProjectItemEventArgs.ReasonType.Added && !ValidateAddedFpi(addedFpi) ) {
                        return;
                    }
                    // Items being included return without any work.
                    if( e.Reason == ProjectItemEventArgs.ReasonType.IncludingFile ) {
                        return;
                    }
                    // Every reason except RemovingFile makes sure the item's project gets
                    // GetOrSetDefaultRepository called before generation.
                    if( e.Reason != ProjectItemEventArgs.ReasonType.RemovingFile ) {
                        RepositoryUtil.GetOrSetDefaultRepository(addedFpi.Project);
                    }

                    if( e.Reason == ProjectItemEventArgs.ReasonType.Added ) {
#pragma warning disable 642
                        // FileService.OpenFile is asynchronous, need to wait
                        // until file is actually opened before processing file.
                        WorkbenchSingleton.SafeThreadAsyncCall( () => {
                            // The opened-file and switch-state checks are repeated because they
                            // may have changed between the event and this deferred call.
                            var openedFile = FileService.GetOpenedFile( addedFpi.FileName );
                            // Skip added/link repository/recording file items while
                            // solution is being loaded (i.e., they will be handled later).
                            if( openedFile != null && openedFile.InLoadOperation ) {
                                return;
                            }
                            // The file is opened in an editor only if it is not the target of a
                            // move, no view already shows it, and no binding switch started
                            // meanwhile; it is enqueued with forced generation either way.
                            if( RecRepoFpiChanges.Instance.MovedFpis.FindTargetByID(addedFpi.IdGuid) == null
                                && CodeGenUtil.GetOpenViewContentWithRepository(addedFpi) == null
                                && RepositoryBindingSwitchOperation.GetState(addedFpi.FileName) == RepositoryBindingSwitchOperation.OperationState.None
                            ) {
                                FileService.OpenFile(addedFpi.FileName);
                            }
                            recRepoGenerator.Enqueue(addedFpi, false, true);
                        } );
#pragma warning restore 642
                    } else {
                        // Reasons other than Added and IncludingFile, such as RemovingFile,
                        // enqueue at once with forced generation and no editor is opened.
                        recRepoGenerator.Enqueue(addedFpi, false, true);
                    }
                }
            }
        }
        private static bool ValidateAddedFpi(FileProjectItem addedFpi)
        {
            // Items that are not recordings always pass; a recording passes only when its
            // repository reference resolves to OK.
            return  addedFpi.IsRecFpi() == false || repoRefResolver.TryResolve(addedFpi, true) == Ranorex.Sharpdevelop.ResolveResult.OK;
        }
        private static void ProjectService_ProjectItemRemoved(object sender, ProjectItemEventArgs e)
        {
            var removedFpi = e.ProjectItem as FileProjectItem;
            // Removing a recording or repository itself does nothing here; for any other removed
            // item, its DependentUponID is looked up in the same project.
            if( removedFpi != null && !removedFpi.IsRepository && !removedFpi.IsRecording ) {
                var dependentFpi = removedFpi.Project.FindFileByID( removedFpi.DependentUponID );
                if( dependentFpi != null && (dependentFpi.IsRecording || dependentFpi.IsRepository) ) {
                    // The parent recording or repository is regenerated, not forced, only if its
                    // file still exists.
                    if( File.Exists(dependentFpi.FileName) ) {
                        recRepoGenerator.Enqueue(dependentFpi, false, false);
                    }
                }
            }
        }

        /// <summary>
        /// The view is found by the recorder's current table file name, so a recorder with no open
        /// view, or one failing the state check, enqueues nothing.
        /// </summary>
        private static void viewWithRepo_RecordingChanged(object sender, EventArgs e)
        {
            var recorder = (ItemRecorder)sender;
            var viewWithRepo    = RecorderUtil.GetOpenedRecordingViewContent(recorder.CurrentRecordTable.FileName);
            if( IsViewInvalidCodeGenState(viewWithRepo) ) {
                if( e is UndoRedoEventArgs undoRedoArgs ) {
                    // On undo or redo the change info is cast to a RecordTable, null if it is not
                    // one, and passed with the current table to UpdateUserCodeMethodSignatures
                    // before regeneration.
                    CodeGenUtil.UpdateUserCodeMethodSignatures(recorder.CurrentRecordTable, undoRedoArgs.ChangeInfo as RecordTable);
                }
                // Enqueued without version check and without forcing generation.
                recRepoGenerator.Enqueue(viewWithRepo.PrimaryFpi, false, false);
            }
        }
        private static void View_RepositoryChanged(object sender, RepositoryChangedEventArgs e)
        {
            // Null event arguments are ignored; the sender must be a repository view since it is
            // cast directly.
            if( e != null ) {
                var viewWithRepo = (AbstractViewContentWithRepository)sender;
                if( IsViewInvalidCodeGenState(viewWithRepo) ) {
                    EnqueueRepository(viewWithRepo.Project, viewWithRepo.Repository, viewWithRepo.PrimaryFileName, false, false);
                }
            }
        }
        private static void Workbench_Created(object sender, EventArgs e)
        {
            FileService.FileRenamed += FileService_FileRenamed;
            // Both parser handlers are on the same event and delegates run in subscription order,
            // so changed variable names are updated before argument items are refreshed.
            ParserService.ParseInformationUpdated += ParserService_ParseInformationUpdating;
            ParserService.ParseInformationUpdated += ParserService_ParseInformationUpdated;
            ProjectService.ProjectAdded += new ProjectEventHandler(ProjectService_ProjectAdded);
            ProjectService.ProjectItemAdded += ProjectService_ProjectItemAdded;
            ProjectService.ProjectItemRemoved += ProjectService_ProjectItemRemoved;
            WorkbenchSingleton.Workbench.ViewOpened += new ViewContentEventHandler(Workbench_ViewOpened);
            WorkbenchSingleton.Workbench.ViewClosed += new ViewContentEventHandler(Workbench_ViewClosed);
            // A plain assignment, so it replaces any pre-build handler set before; the same holds
            // for the two UserCodeRecordItem query delegates below.
            MSBuildEngine.PreBuildHandler = PreBuildHandler;
            ProjectService.BuildFinished += ProjectService_GuiBuildFinished;
            ProjectService.SolutionSaved += ProjectService_SolutionSaved;
            ProjectService.SolutionLoading += new EventHandler( ProjectService_SolutionLoading );
            VariableStore.ReferencedVariableNamesRequest += VariableStore_ReferencedVariableNamesRequest;
            RecordTable.ExistingUserCodeRequested += RecordTable_ExistingUserCodeRequested;
            RecordTable.IsValidChanged += RecordTable_IsValidChanged;
            ElementRepository.ImageStoreFileNameResolving += ElementRepository_ImageStoreFileResolving;
            ElementRepository.ImageStoreFileCreated += ElementRepository_ImageStoreFileCreated;
            ElementRepository.ImageStoreBeginUpdating += ElementRepository_ImageStoreBeginUpdating;
            ElementRepository.ImageStoreEndUpdating += ElementRepository_ImageStoreEndUpdating;
            UserCodeRecordItem.QueryMethodNameStandardValues = CodeGenUtil.QueryUserCodeMethodNameStandardValues;
            UserCodeRecordItem.QueryMethodInfo            = UserCodeRecordItem_QueryMethodInfo;
            UserCodeRecordItem.MethodSelected             += UserCodeRecordItem_MethodSelected;
            UserCodeRecordItem.MethodChanged              += UserCodeRecordItem_MethodChanged;
            UserCodeRecordItem.MethodRenamed              += UserCodeRecordItem_MethodRenamed;
            UserCodeRecordItem.MethodRenaming             += UserCodeRecordItem_MethodRenaming;
        }
        /// <summary>
        /// Paired with ElementRepository_ImageStoreBeginUpdating: the file watcher disabled there
        /// is re-enabled here and a saved notification is raised for the image store file; a
        /// missing file only logs a warning.
        /// </summary>
        private static void ElementRepository_ImageStoreEndUpdating(object sender, EventArgs e)
        {
            var repo = (ElementRepository)sender;
            if( File.Exists(repo.ImageStoreFileName) ) {
                SourceControlUtil.EnableFileWatcher(repo.ImageStoreFileName);
                FileUtility.RaiseFileSaved(new FileNameEventArgs(repo.ImageStoreFileName));
            } else {
                LoggingService.WarnFormatted("ElementRepository_ImageStoreEndUpdating - File does not exist [{0}]", repo.ImageStoreFileName ?? "");
            }
        }
        private static void ElementRepository_ImageStoreBeginUpdating(object sender, EventArgs e)
        {
            var repo = (ElementRepository)sender;
            // Before updating, the watcher on the image store file is disabled and TryMakeSaveable
            // is called; a missing file only logs a warning.
            if( File.Exists(repo.ImageStoreFileName) ) {
                SourceControlUtil.DisableFileWatcher(repo.ImageStoreFileName);
                SourceControlUtil.TryMakeSaveable(repo.ImageStoreFileName);
            } else {
                LoggingService.WarnFormatted("ElementRepository_ImageStoreBeginUpdating - File does not exist [{0}]", repo.ImageStoreFileName ?? "");
            }
        }
        /// <summary>
        /// Updates the project browser node for a new image store under its parent item; when no
        /// parent item is found, nothing happens.
        /// </summary>
        private static void ElementRepository_ImageStoreFileCreated(object sender, FileNameResolveEventArgs args)
        {
            string imgParentFile = null;
            var imageStoreParentFpi = GetImageStoreParentFpi((ElementRepository)sender);
            if( imageStoreParentFpi != null ) {
                imgParentFile = imageStoreParentFpi.FileName;
            } 
            if( imgParentFile != null ) {
                RepositoryUtil.UpdateProjectBrowserImageStoreNode(imgParentFile, args.FileName);
            }
        }
        private static void ElementRepository_ImageStoreFileResolving(object sender, FileNameResolveEventArgs args)
        {
            // The resolved name is written back into the event arguments for the repository
            // raising the event.
            args.FileName = RepositoryUtil.ResolveImageStoreFile((ElementRepository)sender);
        }
        private static FileProjectItem GetImageStoreParentFpi(ElementRepository repo)
        {
            // Throws on a null repository; otherwise returns null when no parent item can be
            // found.
            if( repo == null ) throw new ArgumentNullException("repo");
            // An internal repository prefers an open view that has a project, then its associated
            // recording; an external one takes the first non-link item with its file name.
            if( repo.IsInternal ) {
                var viewWithRepo = RepositoryUtil.GetOpenedRepositoryOrRecorderViewContent(repo);
                if( viewWithRepo != null && viewWithRepo.HasProject ) {
                    return viewWithRepo.PrimaryFpi;
                }
                var recFpi = RepositoryUtil.FindAssociatedRecordingFile(repo);
                if( recFpi != null ) {
                    return recFpi;
                }
            } else {
                foreach (var fpi in FpiUtil.FindAllFileProjectItems(repo.FileName)) {
                    if( fpi != null && !fpi.IsLink ) {
                        return fpi;
                    }
                }
            }
            return null;
        }

        private static void RecordTable_IsValidChanged(object sender, RecordTable.IsValidChangedArgs e)
        {
            var rt = sender as RecordTable;
            if( rt != null ) {
                // Any change of validity on a record table rebuilds its record item tasks; senders
                // of other types are ignored.
                InvalidRecordItemTask.AddRecordItemTasks(rt);
            }
        }

        private static void UserCodeRecordItem_MethodRenaming(object sender, UserCodeRecordItem.MethodRenamedEventArgs e)
        {
            var recordTable = e.UserCodeRecordItem.Owner;
            // Without a cache context for the recording's file no check is made and the rename is
            // not blocked.
            using (var cacheContext = UserCodeCacheContext.Enter(recordTable.FileName)) {
                if (cacheContext != null) {
                    var methodInfo = e.UserCodeRecordItem.MethodInfo;
                    // A method with a return value keeps its known return type, or string when no
                    // method info exists; otherwise the return type is void.
                    Type returnType  = e.UserCodeRecordItem.HasReturnValue ? 
                        (methodInfo?.ReturnType ?? typeof(string)) : typeof(void);
                    // Namespace and class fall back to the recording's generated code namespace
                    // and class name when the item has no method info yet.
                    var newSignature = new UserCodeMethodInfo(e.NewName, 
                                                              methodInfo?.Namespace ?? recordTable.GeneratedCodeNamespace, 
                                                              methodInfo?.Classname ?? recordTable.GeneratedCodeClassName, 
                                                              returnType, 
                                                              ((IArguments)e.UserCodeRecordItem).Arguments);
                    IMethod method;
                    // If a method with exactly this signature already exists but is not accessible
                    // from the user code class, an exception naming the signature is thrown to the
                    // code raising the event.
                    if (cacheContext.GetMethodInfoIMethodLookup().TryGetValue(newSignature, out method) && !method.IsAccessible(cacheContext.UserCodeClass, true)) {
                        throw new RanorexException("Invalid method name. " + newSignature + " is inaccessible due to its protection level.");
                    }
                }
            }
        }

        private static void UserCodeRecordItem_MethodRenamed(object sender, UserCodeRecordItem.MethodRenamedEventArgs e)
        {
            // Renames the method in user code from the old to the new name for this item.
            CodeGenUtil.UpdateUserCodeMethodNames(e.UserCodeRecordItem, e.OldName, e.NewName);
        }

        private static void UserCodeRecordItem_MethodSelected(object sender, UserCodeRecordItem.MethodSelectedArgs e)
        {
            var project = ProjectService.FindFile(e.UserCodeRecordItem.Owner.FileName)?.Project;
            var mi = e.UserCodeRecordItem.MethodInfo;

            // Items whose recording is not in a project, or that have no method info, leave the
            // stored list unchanged.
            if (project == null || mi == null)
                return;

            // The new selection goes first, followed by up to five distinct earlier entries.
            // Example: stored A, B, A, C, D, E, F and selection X give X, A, B, C, D, E.
            var previousSelections = new List<string> { mi.ValueWrapper.ToString() };
            var recentSelections = project.ProjectSpecificProperties.Get("recentusercodeselections", new string[] { });
            previousSelections.AddRange(AddRecentSelectionToList(recentSelections));
            project.ProjectSpecificProperties.Set("recentusercodeselections", previousSelections.ToArray());
        }

        private static List<string> AddRecentSelectionToList(string[] recentSelections)
        {
            var recentSelectionList = new List<string>();
            // Stops after five distinct entries or at the end of the array, keeping first-seen
            // order; an empty array gives an empty list.
            for (int i = 0; recentSelectionList.Count < 5 && i < recentSelections.Length; i++)
            {
                var selection = recentSelections[i];
                if (!recentSelectionList.Contains(selection))
                    recentSelectionList.Add(selection);
            }
            return recentSelectionList;
        }

        private static void UserCodeRecordItem_MethodChanged(object sender, UserCodeRecordItem.MethodChangedArgs e)
        {
            var usercodeItem = sender as UserCodeRecordItem;

            // Only a change carrying a new method updates the signature in the owning recording.
            if (sender != null && e.NewMethod != null)
                CodeGenUtil.UpdateUserCodeMethodSignature(usercodeItem.Owner, e);
        }

        private static List<UserCodeMethodInfo> UserCodeRecordItem_QueryMethodInfo(UserCodeRecordItem ucri)
        {
            // Method infos are looked up by the item's Method key in the cache for the owning
            // recording's file.
            if( ucri != null && ucri.Owner != null ) {
                using( var cacheContext = UserCodeCacheContext.Enter(ucri.Owner.FileName) ) {
                    List<UserCodeMethodInfo> methodInfos = null;
                    if (cacheContext != null && cacheContext.GetMethodInfos().TryGetValue(ucri.Method, out methodInfos)) {
                        return methodInfos; // cacheContext is disposed, but reference is still valid (it's not written to)
                    }
                }
            }
            // Never returns null: no owner, no cache context or no matching entry all yield an
            // empty list.
            return new List<UserCodeMethodInfo>();
        }

        private static void ParserService_ParseInformationUpdating(object sender, ParseInformationEventArgs e)
        {
            // Compares the old and new compilation units to carry variable name changes over
            // before the parse result is used.
            VariableStoreUtil.UpdateChangedVariableNames(e.OldCompilationUnit, e.NewCompilationUnit);
        }

        // Respond to Event sent from RecordTable class
        static string RecordTable_ExistingUserCodeRequested(UserCodeRecordItem ucri)
        {
            // Returns the body text of the user-code method behind the item, or null when it has
            // no method info, there is no cache context, the method or its file is not found, the
            // file is empty, or no resolver or parse information is available.
            string methodBody = null;
            if( ucri != null && ucri.MethodInfo != null ) {
                using( var cacheContext = UserCodeCacheContext.Enter(ucri.Owner.FileName) ) {
                    if (cacheContext == null)
                        return null;

                    // find users corresponding method and the file containing it
                    var method = cacheContext.GetMethod(ucri.MethodInfo);
                    string csFile = null;
                    // csFile is assigned inside the condition and only when a method was found,
                    // since the second operand is not evaluated otherwise.
                    if( method != null && File.Exists(csFile = method.DeclaringType.CompilationUnit.FileName) ) {
                        var content = CodeGenUtil.GetTextContent(csFile);
                        if( !string.IsNullOrEmpty(content) ) {
                            var nrefactoryResolver = ParserService.CreateResolver(csFile) as NRefactoryResolver;
                            var parseInfo = ParserService.GetParseInformation(csFile);
                            if( nrefactoryResolver != null && parseInfo != null ) {
                                // The resolver is positioned at the start of the method's body
                                // region so ExtractCurrentMethodBody takes the body of that method
                                // from the file text.
                                nrefactoryResolver.Initialize(parseInfo, method.BodyRegion.BeginLine, method.BodyRegion.BeginColumn);
                                // extract methods body contents from the file it is in
                                methodBody = nrefactoryResolver.ExtractCurrentMethodBody(content);
                            }
                        }
                    }
                } // cacheContext is disposed, but reference is still valid (it's not written to)
            }
            return methodBody;
        }
        private static void VariableStore_ReferencedVariableNamesRequest(object sender, ReferencedVariableNamesArgs e)
        {
            // Fills the request arguments with the variable names referenced in code.
            VariableStoreUtil.GetReferencedVariableNames(e);
        }
        
        private static void PreBuildHandler(IProject project, ProjectBuildOptions buildOptions, IBuildFeedbackSink buildFeedbackSink)
        {
            if( buildOptions.Target != BuildTarget.Build && buildOptions.Target != BuildTarget.Rebuild ) {
                // Report OK. Code generation only needs to be done when building.
                buildFeedbackSink.PreBuildDone(true);
                return;
            }
            // When called off the UI thread, the handler re-posts itself to the UI thread with the
            // same arguments and returns; the posted call does the work.
            if( WorkbenchSingleton.InvokeRequired ) {
                WorkbenchSingleton.SafeThreadAsyncCall<IProject, ProjectBuildOptions, IBuildFeedbackSink>(PreBuildHandler, project, buildOptions, buildFeedbackSink);
                return;
            }
            // Declared as null first so the delegate can refer to itself and unsubscribe; it runs
            // once, either from CodeGenComplete or called directly below.
            EventHandler<CodeGenCompleteArgs> onCodeGenComplete = null;
            onCodeGenComplete = delegate(object sender, CodeGenCompleteArgs e) {
                    recRepoGenerator.CodeGenComplete -= onCodeGenComplete;
                    // NOTES: Process events here before getting the number
                    // of errors to make sure that all error are accounted
                    // for (the errorTask list is lazy initialized and
                    // could actually be updated with code gen errors by
                    // the time the last parse task is finished, for the
                    // time being this can be ignored).
                    SaveAllFiles.SaveAll();
                    // Any error task for a file in this project counts as a failure, not only
                    // errors produced by code generation.
                    var codeGenFailed = TaskService.Tasks
                                                   .OfType<FileTaskBase>()
                                                   .Where(ft => ft.TaskType == TaskType.Error)
                                                   .Where(ft => project.IsFileInProject(ft.FileName))
                                                   .Any();
                    if( codeGenFailed ) {
                        var buildError = new BuildError() { ErrorText = "Code Generation for " + project.Name + " failed." };
                        buildFeedbackSink.ReportError(buildError);
                    }
                    // Reports completion exactly once per generation run, passing true only if no
                    // such error task was found.
                    buildFeedbackSink.PreBuildDone(!codeGenFailed);
                };
            try {
                // Subscribed before anything is enqueued so a completion raised during enqueuing
                // is not missed and the build is not left waiting.
                recRepoGenerator.CodeGenComplete += onCodeGenComplete;
                RxUpdateReferencesMonitor.UpdateAllRecFpiReferencedAssemblies(project);
                RxTestSuiteAutostartCommand.RefreshReferencedAssemblies(project);
                var versionCheckRequired = false;
                // Rebuild forces generation and Build does not; version checks are off for both.
                var forceCodeGen = buildOptions.Target == BuildTarget.Rebuild;
                // Whether closed recordings are regenerated follows the auto code-gen sync option.
                var genCodeForClosedRecordings = AlvoViaOptions.RxAutoCodeGenSync;
                UpdateAllCodeInProject(project, versionCheckRequired, forceCodeGen, genCodeForClosedRecordings);
                //
                // NOTES: If no unsaved modified documents/FPIs then operation
                // is instantly complete, otherwise the completion handler is
                // called asynchronously after all FPIs are saved.
                //
                if( !recRepoGenerator.Busy ) {
                    // No unsaved files/fpi to wait for...
                    onCodeGenComplete(null, new CodeGenCompleteArgs(0));
                } else {
                    // While the generator is busy, a progress dialog is shown and the result
                    // arrives through CodeGenComplete.
                    recRepoGenerator.ShowProgressDialog(true);
                }
            } catch( Exception exc ) {
                // On failure the completion handler is removed so it cannot report a second
                // result, and the pre-build step is reported failed.
                recRepoGenerator.CodeGenComplete -= onCodeGenComplete;
                MessageService.ShowException(exc, "An unexpected error has occurred while attempting to update code.");
                buildFeedbackSink.PreBuildDone(false);
            }
        }

        private static void ProjectService_GuiBuildFinished(object sender, BuildEventArgs e)
        {
            var errorList = (ErrorListPad)WorkbenchSingleton.Workbench.GetPad(typeof(ErrorListPad)).PadContent;
            // Warnings are skipped; only errors in files depending on a recording or repository
            // file add a task for that parent.
            if( e.Results.ErrorCount > 0 ) {
                // Add breadcrumb task entries for file project items with errors ...
                var addedTasks = new List<string>();
                foreach( var error in e.Results.Errors ) {
                    if( error.IsWarning ) {
                        continue;
                    }
                    var errorFpi = ProjectService.FindFile(error.FileName);
                    if( errorFpi != null ) {
                        if( RepositoryUtil.IsRepositoryFile(errorFpi.DependentUpon) ||
                            RecorderUtil.IsRecordingFile(errorFpi.DependentUpon)
                          ) {
                            var parentFpi = ProjectService.FindFileByID(errorFpi.DependentUponID);
                            // addedTasks keeps one task per parent file, so three errors in the
                            // same generated file add a single breadcrumb task.
                            if( parentFpi != null && !addedTasks.Contains(parentFpi.FileName) ) {
                                addedTasks.Add(parentFpi.FileName);
                                var description   = $"The {(parentFpi.IsRecording ? "recording" : "repository")} '{errorFpi.DependentUpon}' has build errors.";
                                FileErrorTask.AddFileError(parentFpi.FileName, description);
                            }
                        }
                    }
                }
                // Show tasks in error list ...
                if( addedTasks.Count > 0 && errorList != null ) {
                    errorList.ShowErrors = true;
                    if( ErrorListPad.ShowAfterBuild ) {
                        errorList.BringToFront();
                    }
                }
            }
        }
#endregion // Private
#endregion // Functions
    }
}
