/*
 * Queues recordings and repositories for code generation and feeds them to a CodeGenWorkRunner.
 * The runner pulls work through GetNextCodeGenWorker while the queue's HasItemsEvent wait handle
 * is signalled. Enqueue validates an item and, for a repository, also queues each dependent
 * recording linked back to that repository info, then resumes the runner. GetNextCodeGenWorker
 * dequeues the next item that still needs an update, builds a worker from a loaded record table or
 * repository, and registers it in currentWorkers. The first registration starts a batch, and the
 * worker's completion callback ends the batch once no worker and no queued item remain. Progress
 * goes to a status bar monitor and an optional dialog, refreshed every 100 ms and torn down on
 * completion or stop.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ICSharpCode.Core;
using ICSharpCode.NRefactory.Ast;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Gui;
using ICSharpCode.SharpDevelop.Project;
using Hornung.ResourceToolkit.Resolver;
using Ranorex.Addins;
using Ranorex.Controls.Utils;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;

namespace Ranorex.Sharpdevelop
{
    /// <summary>
    /// Singleton reached through Instance. The private constructor wires the work runner to
    /// GetNextCodeGenWorker and the queue's wait handle, and subscribes to solution closing.
    /// </summary>
    public sealed class RecRepoCodeGenerator
    {
        /// <summary>
        /// Asked only from OnMonitorCancelled when the code generation cancel token is already set
        /// and work remains. Yes stops everything; no resumes the runner.
        /// </summary>
        private const string MONITOR_CANCELLED_QUESTION = "You have cancelled the code gen for the current item. Cancelling the code generation can cause unexpected results.\n\nDo you want to cancel the remaining recordings and repositories that are queued for code generation?";

        /// <summary>
        /// The initializer runs the private constructor once, so the SolutionClosing subscription
        /// is made once per process.
        /// </summary>
        public static RecRepoCodeGenerator Instance { get; } = new();

        private readonly CodeGenTracker codeGenTracker = CodeGenTracker.Instance;
        /// <summary>
        /// Pending infos. Its TotalCount drives WorkItemCount and Busy, and its HasItemsEvent
        /// handle is what the runner waits on.
        /// </summary>
        private readonly CodeGenInfoQueue codeGenInfoQueue = new();
        private readonly CodeGenWorkRunner codeGenWorkRunner;
        private readonly RepositoryReferenceResolver repoRefResolver = RepositoryReferenceResolver.Instance;

        /// <summary>
        /// The number of Recorded items that have been Generated
        /// </summary>
        private int itemsGenerated;

        /// <summary>
        /// Created in InitializeMonitor and disabled and dropped in CloseMonitor. Its ticks report
        /// progress for a running worker.
        /// </summary>
        private System.Windows.Threading.DispatcherTimer progressUpdateTimer;
        private IBackgroundProgressDialog dialogMonitor;
        /// <summary>
        /// Running workers, used as a concurrent set whose key and value are the same worker.
        /// Entries are added inside the workbench call in GetNextCodeGenWorker and removed by the
        /// worker's completion callback or by StopCodeGen.
        /// </summary>
        private readonly ConcurrentDictionary<CodeGenWorker, CodeGenWorker> currentWorkers = new();
        private IProgressMonitor statusBarMonitor;
        /// <summary>
        /// Requested dialog state. InitializeMonitor creates the dialog only while this is true.
        /// </summary>
        private bool showProgressDialog;
        /// <summary>
        /// statusTotalWorkCount is the highest queue length seen since the monitors were
        /// initialized, and statusWorkDone is how far the queue has shrunk from it. For example, a
        /// peak of 10 with 4 still queued gives 6 of 10.
        /// </summary>
        private int statusWorkDone;
        private int statusTotalWorkCount;

        /// <summary>
        /// Raised from OnCodeGenComplete with the number of finished workers. Each handler is
        /// called separately, so one that throws is logged and the rest still run.
        /// </summary>
        public event EventHandler<CodeGenCompleteArgs> CodeGenComplete;

        /// <summary>
        /// Raised from OnCodeGenStarted when a worker is registered while no other worker is
        /// running.
        /// </summary>
        public event EventHandler CodeGenStarted;

        /// <summary>
        /// Event is raised before code gen of the specified CodeGenArgs.CodeGenInfo. 
        /// By setting the CodeGenArgs.Cancel property the code generation for the concerning RecordingCodeGenInfo will be cancelled. 
        /// </summary>
        public event EventHandler<CodeGenArgs> BeforeCodeGen;

        /// <summary>
        /// True while any worker is registered or any item is queued. WaitForNotBusy loops on this.
        /// </summary>
        public bool Busy => currentWorkers.Count > 0 || WorkItemCount > 0;

        private int WorkItemCount => codeGenInfoQueue.TotalCount;

        private RecRepoCodeGenerator()
        {
            // The runner receives a factory and a wait handle, not the queue itself, so all
            // dequeuing goes through GetNextCodeGenWorker.
            codeGenWorkRunner = new CodeGenWorkRunner(GetNextCodeGenWorker, codeGenInfoQueue.HasItemsEvent.WaitHandle);
            ProjectService.SolutionClosing += ProjectService_SolutionClosing;
        }

        /// <summary>
        /// Only an OK resolve re-queues the repository, with a version check and forced generation.
        /// The closed-recordings flag comes from the option.
        /// </summary>
        public void RepoFpiResolved(ResolveResult result, FileProjectItem repoFpi)
        {
            if (result == ResolveResult.OK)
            {
                Enqueue(repoFpi, versionCheckRequired: true, forceCodeGen: true, genCodeForClosedRecordings: AlvoViaOptions.RxAutoCodeGenSync);
            }
        }

        /// <summary>
        /// A null flag falls back to the option value separately for each item.
        /// </summary>
        public void Enqueue(IEnumerable<FileProjectItem> fpis, bool versionCheckRequired, bool forceCodeGen, bool? genCodeForClosedRecordings = null)
        {
            foreach (var fpi in fpis)
            {
                Enqueue(fpi, versionCheckRequired, forceCodeGen, genCodeForClosedRecordings: genCodeForClosedRecordings ?? AlvoViaOptions.RxAutoCodeGenSync);
            }
        }

        /// <summary>
        /// A null item is ignored, and so is an item that is neither a recording nor a repository.
        /// A recording is queued with a null index list.
        /// </summary>
        public void Enqueue(FileProjectItem fpi, bool versionCheckRequired, bool forceCodeGen, bool? genCodeForClosedRecordings = null)
        {
            if (fpi == null) return;

            if (fpi.IsRecording)
            {
                Enqueue(new RecorderCodeGenInfo(fpi, null, versionCheckRequired), forceCodeGen, genCodeForClosedRecordings ?? AlvoViaOptions.RxAutoCodeGenSync);
            }
            else if (fpi.IsRepository)
            {
                Enqueue(new RepositoryCodeGenInfo(fpi, versionCheckRequired), forceCodeGen, genCodeForClosedRecordings ?? AlvoViaOptions.RxAutoCodeGenSync);
            }
        }

        /// <summary>
        /// Static, so it completes through Instance. If the info is not initialized, it reuses an
        /// initialized referenced repository info or else opens the file. Any failure, including an
        /// unloadable file, is recorded as a file error, and null is returned instead of a worker.
        /// </summary>
        private static CodeGenWorker GetRepoCodeGenWorker(RepositoryCodeGenInfo repoInfo)
        {
            try
            {
                FileProjectItem repoFpi = repoInfo.PrimaryFpi;

                if (!repoInfo.IsInitalized)
                {
                    if (repoInfo.ReferencedRepoInfo?.IsInitalized ?? false)
                    {
                        // Initializes from the referenced info's RepositoryClone instead of
                        // loading the file again. The open-window flag is passed as false.
                        WorkbenchSingleton.SafeThreadCall<ElementRepository, bool>(repoInfo.Initalize, repoInfo.ReferencedRepoInfo.RepositoryClone, false);
                    }
                    else
                    {
                        ElementRepository repoClone;
                        repoClone = RepositoryUtil.GetOrOpenRepository(repoFpi.FileName, out bool isWindowOpen);
                        if (repoClone != null)
                        {
                            WorkbenchSingleton.SafeThreadCall<ElementRepository, bool>(repoInfo.Initalize, repoClone, isWindowOpen);
                        }
                        else
                        {
                            throw new RanorexException("Unable to load repository from file '" + repoFpi.FileName + "'.");
                        }
                    }
                }

                return new CodeGenWorker(repoInfo, Instance.OnCodeGenComplete);
            }
            catch (Exception ex)
            {
                HandleCodeGenInfoError(repoInfo, ex);
                return null;
            }
        }

        /// <summary>
        /// The info can be null when a failure happens before an item is dequeued. In that case the
        /// exception is only logged.
        /// </summary>
        private static void HandleCodeGenInfoError(CodeGenInfo info, Exception ex)
        {
            if (info != null)
            {
                FileErrorTask.AddFileUpdateCodeError(info.PrimaryFileName, ex);
            }
            LoggingService.Error(ex);
        }

        /// <summary>
        /// Returns the existing clone for an initialized info. Otherwise it opens and initializes
        /// the repository, and returns null when the item is no longer a repository or cannot be
        /// opened.
        /// </summary>
        private static ElementRepository GetRepoFromRepoInfo(RepositoryCodeGenInfo repoFpiInfo)
        {
            if (repoFpiInfo.IsInitalized) return repoFpiInfo.RepositoryClone;
            if (repoFpiInfo.PrimaryFpi.IsRepository)
            {
                ElementRepository repoClone;
                repoClone = RepositoryUtil.GetOrOpenRepository(repoFpiInfo.PrimaryFpi.FileName, out bool isOpen);
                if (repoClone != null)
                {
                    // assures consistency when repository files were moved.
                    WorkbenchSingleton.SafeThreadCall<ElementRepository, bool>(repoFpiInfo.Initalize, repoClone, isOpen);
                    // Reads RepositoryClone back after Initalize, so the caller gets what the info
                    // stored rather than the object that was opened.
                    repoClone = repoFpiInfo.RepositoryClone;
                }
                return repoClone;
            }
            return null;
        }

        /// <summary>
        /// Only recordings shown in a view are checked. With no view, or a view not yet loaded, the
        /// result is true. Otherwise the record table is revalidated through the workbench and
        /// info.IsValid is returned.
        /// </summary>
        private static bool ValidateRecordTableView(CodeGenInfo info)
        {
            RecorderPrimaryViewContent recView = RecorderUtil.GetOpenedRecordingViewContent(info.PrimaryFileName);
            if (recView == null) return true;

            return WorkbenchSingleton.SafeThreadFunction<bool>(delegate ()
            {
                if (recView.IsLoaded)
                {
                    recView.RecordTable.InvalidateValidationResult();
                    recView.RecordTable.Validate();
                    return info.IsValid;
                }
                return true;
            });
        }

        /// <summary>
        /// Blocks until Busy is false. If items are queued but no worker runs, the runner is
        /// resumed first so the queue can drain. The loop then waits on the dialog, or pumps
        /// messages with a 1 ms sleep. An ObjectDisposedException from a closed dialog falls back
        /// to pumping.
        /// </summary>
        public void WaitForNotBusy()
        {
            if (Busy)
            {
                if (currentWorkers.Count == 0)
                {
                    Resume();
                }
                ShowProgressDialog(true);
            }
            while (Busy)
            {
                try
                {
                    if (dialogMonitor != null)
                    {
                        dialogMonitor.WaitModal(-1);
                    }
                    else
                    {
                        Application.DoEvents();
                        Thread.Sleep(1);
                    }
                }
                catch (ObjectDisposedException)
                {
                    Application.DoEvents();
                    Thread.Sleep(1);
                }
            }
        }

        /// <summary>
        /// Turning the dialog on creates monitors only on a state change while items are queued.
        /// Turning it off closes an existing dialog. The flag is stored in every case.
        /// </summary>
        public void ShowProgressDialog(bool value)
        {
            if (value && showProgressDialog != value && WorkItemCount > 0)
            {
                showProgressDialog = value;
                InitializeMonitor();
            }
            else if (!value && dialogMonitor != null)
            {
                showProgressDialog = value;
                CloseMonitor();
            }
            showProgressDialog = value;
        }

        /// <summary>
        /// Queues one recording with the given index list. The closed-recordings flag always comes
        /// from the option.
        /// </summary>
        public void EnqueueRecFpi(FileProjectItem RecFpi, IList<int> indices, bool versionCheckRequired, bool forceCodeGen)
        {
            RecorderCodeGenInfo info = new(RecFpi, indices, versionCheckRequired);
            Enqueue(info, forceCodeGen, AlvoViaOptions.RxAutoCodeGenSync);
        }

        /// <summary>
        /// Opens or reuses the record table and picks its repository. An embedded table uses a
        /// clone of its own repository, a dependent recording uses its referenced repository info,
        /// and any other recording resolves its repository from the project. A missing item, table
        /// or resolution returns null without an error entry. A repository that cannot be loaded
        /// throws and is recorded as a file error.
        /// </summary>
        private CodeGenWorker GetRecCodeGenWorker(RecorderCodeGenInfo recInfo)
        {
            try
            {
                if (recInfo.PrimaryFpi == null) return null;

                RecordTable recordTable;
                recordTable = RecorderUtil.GetOrOpenRecordTable(recInfo.PrimaryFpi.FileName, out bool isViewContentOpen);

                if (recordTable == null) return null;

                ElementRepository repoToSet = null;
                if (!recordTable.IsRepositoryEmbedded)
                {
                    if (recInfo.ReferencedRepoInfo != null)
                    {
                        repoToSet = GetRepoFromRepoInfo(recInfo.ReferencedRepoInfo);
                    }
                    else
                    {
                        if (repoRefResolver.TryResolve(recInfo.PrimaryFpi, out FileProjectItem repoFpi) != ResolveResult.OK || !repoFpi.IsRepository) return null;

                        repoToSet = RepositoryUtil.GetOrOpenRepository(repoFpi.FileName, out bool isReferencedRepoOpened);
                        if (repoToSet == null) throw new RanorexException("Unable to load repository from file '" + repoFpi.FileName + "'.");

                        // For a repository reported as already open, the worker gets the result of
                        // Clone() made through the workbench rather than the instance that was
                        // returned.
                        if (isReferencedRepoOpened)
                        {
                            repoToSet = WorkbenchSingleton.SafeThreadFunction<ElementRepository>(delegate ()
                            {
                                return (ElementRepository)repoToSet.Clone();
                            });
                        }
                    }
                }

                // Checked after the repository choice. A table without a repository yields no
                // worker, even when a referenced repository was found.
                if (recordTable.Repository == null) return null;

                // The null-coalescing fallback only applies to embedded repositories, whose clone
                // is taken here.
                WorkbenchSingleton.SafeThreadCall<RecordTable, ElementRepository, bool>(recInfo.Initalize, recordTable, repoToSet ?? (ElementRepository)recordTable.Repository.Clone(), isViewContentOpen);

                return new CodeGenWorker(recInfo, OnCodeGenComplete);
            }
            catch (Exception ex)
            {
                HandleCodeGenInfoError(recInfo, ex);
                return null;
            }
        }

        /// <summary>
        /// Acts only while busy. It clears the queue, ends the runner and forgets the workers, then
        /// runs completion directly so handlers fire and the monitors close.
        /// </summary>
        public void StopCodeGen()
        {
            if (Busy)
            {
                ClearQueue();
                codeGenWorkRunner.EndWork();
                currentWorkers.Clear();
                OnCodeGenComplete();
            }
        }

        /// <summary>
        /// Called after every enqueue, from WaitForNotBusy, and when the user declines to cancel
        /// the remaining work.
        /// </summary>
        private void Resume()
        {
            codeGenWorkRunner.DoWork();
        }

        /// <summary>
        /// Returns without clearing whenever Busy, which keeps the messages and error tasks of a
        /// running batch.
        /// </summary>
        private void ClearCodeGenMessages()
        {
            if (Busy) return;

            try
            {
                CodeGenUtil.RxCodeGenMessageViewCategory.ClearText();
                FileErrorTask.RemoveAll();
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }
        }

        /// <summary>
        /// Runs inside the workbench call when the first worker of a batch is registered. It
        /// enables the AST cache, rebuilds the monitors, resets the item count and clears old
        /// messages. The status bar text is only shown when no dialog is requested. Exceptions are
        /// logged and not rethrown.
        /// </summary>
        private void OnCodeGenStarted()
        {
            try
            {
                // enable nrefactory ast cache
                if (!NRefactoryAstCacheService.CacheEnabled)
                {
                    NRefactoryAstCacheService.EnableCache();
                }

                InitializeMonitor();
                itemsGenerated = 0;
                ClearCodeGenMessages();
                if (!showProgressDialog)
                {
                    WorkbenchSingleton.Workbench.StatusBar.SetMessage("Code update in progress", false);
                }
                CodeGenStarted?.Invoke(this, EventArgs.Empty);
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }
        }

        /// <summary>
        /// Worker callback. TryRemove makes sure a worker already dropped, for example by
        /// StopCodeGen, is neither counted nor completes the batch again.
        /// </summary>
        private void OnCodeGenComplete(CodeGenWorker worker)
        {
            if (currentWorkers.TryRemove(worker, out _))
            { 
                itemsGenerated++;
                if (!Busy)
                {
                    OnCodeGenComplete();
                }
            }
        }

        /// <summary>
        /// Marshals itself onto the workbench thread, then tears the batch down in order: cache
        /// off, task updates resumed, projects saved and handlers notified. Only after that are the
        /// counters, dialog and monitors reset.
        /// </summary>
        private void OnCodeGenComplete()
        {
            if (WorkbenchSingleton.InvokeRequired)
            {
                WorkbenchSingleton.SafeThreadCall(OnCodeGenComplete);
                return;
            }

            // disable Nrefactory ast cache
            NRefactoryAstCacheService.DisableCache();
            TaskService.InUpdate = false;

            // Evaluated before CloseMonitor resets the counter. It is the peak queue length, so a
            // batch that once had more than 100 queued items triggers a collection.
            if (statusTotalWorkCount > 100)
            {
                // force garbage collect after lots of files changed
                GC.Collect();
            }

            //save all projects which were saved while code gen was in progress and are still valid
            ProjectUtil.SaveProjectsQueuedForSave();

            if (CodeGenComplete != null)
            {
                CodeGenCompleteArgs args = new(itemsGenerated);
                // A handler that throws is logged so that the reset and monitor cleanup below
                // still happen.
                foreach (var del in CodeGenComplete.GetInvocationList().OfType<EventHandler<CodeGenCompleteArgs>>())
                {
                    try
                    {
                        del(this, args);
                    }
                    catch (Exception ex)
                    {
                        LoggingService.Error(ex);
                    }
                }
            }
            itemsGenerated = 0;
            ShowProgressDialog(false);
            CloseMonitor();
            WorkbenchSingleton.Workbench.StatusBar.SetReadyMessage();
        }

        /// <summary>
        /// Counts only while a monitor exists. If the queue grows past the peak, for example from
        /// 10 to 12, the total becomes 12 and done becomes 0.
        /// </summary>
        private void UpdateStatusWorkCount()
        {
            if (dialogMonitor != null || statusBarMonitor != null)
            {
                if (WorkItemCount > statusTotalWorkCount)
                {
                    statusTotalWorkCount = WorkItemCount;
                }
                statusWorkDone = statusTotalWorkCount - WorkItemCount;
            }
        }

        /// <summary>
        /// Builds the text from a path relative to the project directory. For single-line text, a
        /// path longer than 50 characters keeps its last 50 behind "...", so a 60-character path
        /// loses its first 10. A null info gives an empty string.
        /// </summary>
        private string GetStatusText(CodeGenInfo info, bool useNewLine)
        {
            if (info != null)
            {
                string fileName = FileUtility.GetRelativePath(info.PrimaryFpi.Project.Directory, info.PrimaryFileName);
                if (!useNewLine && fileName.Length > 50)
                {
                    fileName = "..." + fileName[^50..];
                }
                return string.Format("Updating code for {0} of {1} files:{2}{3}", statusWorkDone, statusTotalWorkCount, useNewLine ? "\n" : "", fileName);
            }
            return string.Empty;
        }

        /// <summary>
        /// An ObjectDisposedException is ignored, because the monitors can be disposed by
        /// CloseMonitor between ticks.
        /// </summary>
        private void UpdateStatus(CodeGenInfo nextinfo)
        {
            try
            {
                UpdateStatusWorkCount();
                dialogMonitor?.UpdateProgress(GetStatusText(nextinfo, false), statusTotalWorkCount, statusWorkDone);
                if (statusBarMonitor != null)
                {
                    statusBarMonitor.TaskName = GetStatusText(nextinfo, false);
                    statusBarMonitor.Progress = (double)statusWorkDone / statusTotalWorkCount;
                }
            }
            catch (ObjectDisposedException)
            {
            }
        }

        /// <summary>
        /// Always closes existing monitors before building new ones. The dialog is only created
        /// when requested and appears after a 1000 ms delay. The status bar monitor and the 100 ms
        /// timer are always created, and the counters restart from the current queue length.
        /// </summary>
        private void InitializeMonitor()
        {
            if (dialogMonitor != null || statusBarMonitor != null)
            {
                CloseMonitor();
            }
            if (showProgressDialog)
            {
                try
                {
                    dialogMonitor = ProgressDialogFactory.GetBackgroundThreadProgressDialog("Waiting for code generation to complete", useCancel: true, useProgressBar: true, showingDelay: 1000);
                    dialogMonitor.Canceled += OnMonitorCancelled;
                    // The placeholder text is only set while no progress has been reported yet.
                    if (dialogMonitor.ProgressTask.WorkDone < 1)
                        dialogMonitor.ProgressTask.Text = "Please wait. Code update in progress...";
                }
                catch (ObjectDisposedException)
                {
                    // If there is a dispose error while getting dialog, ignore it and continuing.
                    // The program is about to close before it begins to show this dialog.
                    dialogMonitor = null;
                }
            }
            // Created through the workbench thread call, and then used directly from the caller's
            // thread.
            WorkbenchSingleton.SafeThreadCall(delegate ()
            {
                statusBarMonitor = WorkbenchSingleton.Workbench.StatusBar.CreateProgressMonitor();
            });
            statusBarMonitor.TaskName = "Code update in progress.";
            progressUpdateTimer = new System.Windows.Threading.DispatcherTimer();
            progressUpdateTimer.Interval = TimeSpan.FromMilliseconds(100);
            progressUpdateTimer.Tick += ProgressUpdateTimer_Tick;
            progressUpdateTimer.Start();
            statusWorkDone = 0;
            statusTotalWorkCount = 0;
            UpdateStatusWorkCount();
        }
        private void ProgressUpdateTimer_Tick(object sender, EventArgs e)
        {
            // On an empty dictionary, LastOrDefault yields a default pair whose Value is null, so
            // nothing is updated.
            CodeGenWorker currentWorker = currentWorkers.LastOrDefault().Value;
            if (currentWorker != null)
            {
                UpdateStatus(currentWorker.CodeGenInfo);
            }
        }

        /// <summary>
        /// Each disposal has its own try, so a failing dialog disposal still lets the status bar
        /// monitor be disposed. The finally block resets all fields and counters whatever happens.
        /// </summary>
        private void CloseMonitor()
        {
            try
            {
                if (progressUpdateTimer != null)
                {
                    progressUpdateTimer.IsEnabled = false;
                }
                if (dialogMonitor != null)
                {
                    try
                    {
                        dialogMonitor.Canceled -= OnMonitorCancelled;
                        dialogMonitor.Dispose();
                    }
                    catch (Exception ex)
                    {
                        LoggingService.Error(ex);
                    }
                }
                if (statusBarMonitor != null)
                {
                    try
                    {
                        statusBarMonitor.TaskName = null;
                        statusBarMonitor.Dispose();
                    }
                    catch (Exception ex)
                    {
                        LoggingService.Error(ex);
                    }
                }
            }
            finally
            {
                progressUpdateTimer = null;
                dialogMonitor = null;
                statusBarMonitor = null;
                statusWorkDone = 0;
                statusTotalWorkCount = 0;
            }
        }

        private void OnMonitorCancelled(object sender, EventArgs e)
        {
            // A token not yet cancelled leads straight to a stop. An already cancelled token stops
            // only when work remains and the user confirms; otherwise the runner is resumed.
            if (!CodeGenUtil.CodeGenCancelToken.Cancelled ||
                (Busy && MessageService.AskQuestion(MONITOR_CANCELLED_QUESTION)))
            {
                // Post disposal because we need dialog monitor to handle wait handles to finish.
                WorkbenchSingleton.SafeThreadAsyncCall(1000, StopCodeGen);
            }
            else
            {
                Resume();
            }
        }

        /// <summary>
        /// Factory called by the runner. Dequeuing and worker building run on the calling thread,
        /// while cancellation, registration and batch start or end are decided inside one workbench
        /// call. Returns null when nothing is due, after cancellation, or on failure.
        /// </summary>
        private CodeGenWorker GetNextCodeGenWorker()
        {
            var ct = CodeGenUtil.CodeGenCancelToken;
            CodeGenWorker nextWorker = null;
            CodeGenInfo nextInfo = null;
            try
            {
                if (WorkItemCount > 0 && !ct.Cancelled)
                {
                    nextInfo = GetNextInfo(out UpdateRequiredResult updateRes);
                    if (nextInfo != null && !ct.Cancelled)
                    {
                        if (nextInfo is RepositoryCodeGenInfo repoInfo)
                        {
                            nextWorker = GetRepoCodeGenWorker(repoInfo);
                        }
                        else
                        {
                            nextWorker = GetRecCodeGenWorker((RecorderCodeGenInfo)nextInfo);
                        }
                    }
                }

                // The cancel check is repeated here: a cancel set while building clears the queue
                // and completes the batch, and the built worker is discarded.
                CodeGenWorker cgw = WorkbenchSingleton.SafeThreadFunction(delegate ()
                {
                    if (ct.Cancelled)
                    {
                        codeGenInfoQueue.Clear();
                        OnCodeGenComplete();
                        return null;
                    }
                    if (nextWorker != null)
                    {
                        if (currentWorkers.Count == 0)
                        {
                            OnCodeGenStarted();
                        }
                        currentWorkers[nextWorker] = nextWorker;
                    }
                    // Also covers an item that turned out to need no update, which ends the batch
                    // with nothing registered.
                    if (currentWorkers.Count == 0 && WorkItemCount == 0)
                    {
                        OnCodeGenComplete();
                    }
                    return nextWorker;
                });
                return cgw;
            }
            catch (Exception ex)
            {
                HandleCodeGenInfoError(nextInfo, ex);
            }
            return null;
        }

        /// <summary>
        /// Stops first so WaitForNotBusy only waits for workers still finishing, not for the whole
        /// queue.
        /// </summary>
        private void ProjectService_SolutionClosing(object sender, SolutionEventArgs e)
        {
            StopCodeGen();
            WaitForNotBusy();
        }

        /// <summary>
        /// Dequeues a single item. It returns null when the item is invalid or already up to date.
        /// When a BeforeCodeGen handler sets Cancel, it recurses to take the next item instead. A
        /// handler that throws is ignored and the item is kept.
        /// </summary>
        private CodeGenInfo GetNextInfo(out UpdateRequiredResult res)
        {
            var ct = CodeGenUtil.CodeGenCancelToken;
            CodeGenInfo nextInfo = null;
            res = UpdateRequiredResult.Yes;
            try
            {
                if (WorkItemCount > 0 && !ct.Cancelled)
                {
                    nextInfo = codeGenInfoQueue.Dequeue();

                    bool isValid = nextInfo != null && nextInfo.IsValid;
                    if (isValid)
                    {
                        res = nextInfo.IsCodeUpdateRequired();
                    }
                    // For a recording judged up to date, the open view's validation is refreshed.
                    // The item is still dropped below because its result is No.
                    if (!ct.Cancelled && isValid && res == UpdateRequiredResult.No && nextInfo is RecorderCodeGenInfo)
                    {
                        isValid = ValidateRecordTableView(nextInfo);
                    }
                    // it is possible that a cancel request was made while last check was in progress.
                    if (!ct.Cancelled)
                    {
                        if (!isValid || res == UpdateRequiredResult.No)
                        {
                            // work is cancelled or not required for last dequeued element
                            nextInfo = null;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                HandleCodeGenInfoError(nextInfo, ex);
            }
            if (nextInfo != null && res != UpdateRequiredResult.No)
            {
                var beforeHandler = this.BeforeCodeGen;
                if (beforeHandler != null)
                {
                    CodeGenArgs args = new CodeGenArgs(nextInfo);
                    try
                    {
                        beforeHandler(this, args);
                        if (args.Cancel)
                            return GetNextInfo(out res);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return nextInfo;
        }

        /// <summary>
        /// Core enqueue. A null info is ignored, and any exception is logged instead of reaching
        /// the caller.
        /// </summary>
        private void Enqueue(CodeGenInfo codeGenInfo, bool forceCodeGen, bool genCodeForClosedRecordings)
        {
            if (codeGenInfo == null) return;

            try
            {
                // Forced items have their tracking info invalidated before the validity check.
                if (forceCodeGen)
                {
                    codeGenTracker.InvalidateTrackingInfo(codeGenInfo.PrimaryFpi);
                }

                bool isValid = codeGenInfo.IsValid;
                if (isValid)
                {
                    codeGenInfoQueue.Enqueue(codeGenInfo, forceCodeGen, genCodeForClosedRecordings);
                    // A valid item that is queued also loses any earlier error task for its file.
                    FileTaskBase.Remove<FileErrorTask>(codeGenInfo.PrimaryFileName);
                }
                // Each dependent recording is queued with a link to this repository info, so
                // GetRecCodeGenWorker uses it instead of resolving again. For an invalid
                // repository, each recording is marked unresolved instead.
                if (codeGenInfo is RepositoryCodeGenInfo repoInfo && codeGenInfo.PrimaryFpi.IsRepository)
                {
                    foreach (var recFpi in FpiUtil.FindAllDependentRecFpis(repoInfo.PrimaryFpi))
                    {
                        if (!recFpi.IsRecording) continue;

                        if (isValid)
                        {
                            var recInfo = new RecorderCodeGenInfo(recFpi, null, repoInfo.VersionCheckRequired)
                            {
                                ReferencedRepoInfo = repoInfo
                            };
                            Enqueue(recInfo, forceCodeGen, genCodeForClosedRecordings);
                        }
                        // assume that the recording is unresolved, when the referencing repository is invalid
                        else
                        {
                            UnresolvedRepoReferenceTask.Add(recFpi);
                        }
                    }
                }
                // Runs even when nothing was queued. Each recursive enqueue for a dependent
                // recording resumes too.
                Resume();
            }
            catch (Exception ex)
            {
                LoggingService.Error(ex);
            }
        }

        /// <summary>
        /// Clears only the queue. Running workers are handled by StopCodeGen.
        /// </summary>
        private void ClearQueue()
        {
            codeGenInfoQueue.Clear();
        }
    }

    /// <summary>
    /// Passed to BeforeCodeGen handlers. Setting Cancel makes GetNextInfo skip the item and move on
    /// to the next one.
    /// </summary>
    public class CodeGenArgs : EventArgs
    {
        public CodeGenInfo CodeGenInfo { get; private set; }

        public bool Cancel { get; set; }

        public CodeGenArgs(CodeGenInfo codeGenInfo)
        {
            CodeGenInfo = codeGenInfo;
        }
    }
}
