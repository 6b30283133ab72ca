/*
 * Processes one CodeGenInfo. It checks whether the generated code is stale, rewrites each code
 * item that needs it, then updates the primary file and the change info. Errors at each stage are
 * caught and stored on CodeGenInfo.Error rather than thrown. CompleteCodeGen runs at the end: it
 * calls the completion callback, disposes the info, and then reports any stored error on the UI
 * thread. CodeUpdated tells the callback whether every required item write succeeded without
 * cancellation.
 */
using System;
using LoggingService = ICSharpCode.Core.LoggingService;
using Ranorex.Common.Validation;
using System.Threading;
using WorkbenchSingleton = ICSharpCode.SharpDevelop.Gui.WorkbenchSingleton;

namespace Ranorex.Sharpdevelop
{
    public class CodeGenWorker
    {
        readonly Action<CodeGenWorker> completionCallback;
        readonly CodeGenInfo codeGenInfo;
        protected readonly CodeGenTracker codeGenTracker = CodeGenTracker.Instance;
        /// <summary>
        /// Default token, replaced by the one passed to DoWork when that is non-null.
        /// </summary>
        CancellationToken ct = CodeGenUtil.CodeGenCancelToken;

        public CodeGenWorker(CodeGenInfo info, Action<CodeGenWorker> completionCallback)
        {
            this.completionCallback = completionCallback.CheckNotNull(nameof(completionCallback));
            this.codeGenInfo = info;
            CodeUpdated = false;
        }

        public bool CodeUpdated { get; set; }
        public CodeGenInfo CodeGenInfo { get { return this.codeGenInfo; } }

        public void DoWork(CancellationToken token)
        {
            if (token != null)
                this.ct = token;
            // The info gets the same token as the worker, so both observe the same cancellation.
            this.codeGenInfo.CancelToken = ct;
            ProcessCodeGenInfo();
        }

        void ProcessCodeGenInfo()
        {
            // Starts at No, so cancellation, an invalid info or a failed check skips all updating
            // and goes straight to completion.
            var updateRequired = UpdateRequiredResult.No;
            try
            {
                if (!ct.Cancelled && this.CodeGenInfo.IsValid)
                {
                    this.CodeGenInfo.UpdateCodeFileProjectItems();
                    updateRequired = this.CodeGenInfo.IsCodeUpdateRequired();
                }
            }
            catch (Exception error)
            {
                // Either call throwing leaves updateRequired at No, so the failure is only
                // recorded and reported in HandleError.
                this.CodeGenInfo.Error = new RanorexException("Failed to validate if code update is required.", error);
            }

            if (updateRequired != UpdateRequiredResult.No)
            {
                // Starts true and is ANDed with each item's write result. For example, writes
                // returning true, false, true give false. Items that need no write leave it
                // unchanged, so it stays true if none did.
                CodeUpdated = true;
                /*loop through all code items and update if required */
                foreach (var codeItem in this.CodeGenInfo.CodeItems)
                {
                    try
                    {
                        if (!ct.Cancelled)
                        {
                            codeItem.InitializeCode();
                            // Each item is checked again after its code is initialized; a full
                            // text compare is requested only when this check says so.
                            updateRequired = this.CodeGenInfo.IsCodeUpdateRequired(codeItem);
                            if (updateRequired != UpdateRequiredResult.No)
                            {
                                var doFullTextCompare = updateRequired == UpdateRequiredResult.FullTextCompareRequired;
                                var codeUpdatedForItem = CodeGenUtil.WriteCodeToFile(this.CodeGenInfo, codeItem, doFullTextCompare);
                                CodeUpdated &= codeUpdatedForItem;
                            }
                        }
                    }
                    catch (Exception error)
                    {
                        // One failing item clears the flag and records the error, but the loop
                        // still goes on to the remaining items, so Error ends up holding the last
                        // failure.
                        CodeUpdated = false;
                        this.CodeGenInfo.Error = new RanorexException("Failed to update code.", error);
                    }
                }

                try
                {
                    if (CodeUpdated)
                    {
                        if (LoggingService.IsTraceEnabled)
                            WorkbenchSingleton.SafeThreadAsyncCall(CodeGenUtil.RxCodeGenMessageViewCategory.AppendLine, $"Updated code for: {this.CodeGenInfo.PrimaryFileName}");

                        // The project is only queued for saving here, not saved.
                        ProjectUtil.QueueProjectForSave(this.CodeGenInfo.Project);
                    }

                    /*Update the primary file it may be updated also if no individual code item is updated*/
                    if (!ct.Cancelled)
                        this.CodeGenInfo.UpdatePrimaryFile();

                    // Change info is recorded only for an uncancelled, successful run; otherwise
                    // CodeUpdated is forced false, so a cancelled run never reports an update.
                    if (!ct.Cancelled && CodeUpdated)
                        this.CodeGenInfo.UpdateFileChangeInfo();
                    else
                        CodeUpdated = false;
                }
                catch (Exception error)
                {
                    this.CodeGenInfo.Error = new RanorexException("An unexpected error occurred while updating code.", error);
                }
            }
            CompleteCodeGen();
        }

        void CompleteCodeGen()
        {
            // The callback runs before Dispose, so it still sees an undisposed info; HandleError
            // reads Error after Dispose.
            this.completionCallback(this);
            this.CodeGenInfo.Dispose();
            HandleError();
        }

        void HandleError()
        {
            if (this.CodeGenInfo.Error != null)
            {
                // Off the UI thread the method calls itself synchronously on the UI thread and
                // returns, and that second call takes the path below.
                if (WorkbenchSingleton.InvokeRequired)
                {
                    WorkbenchSingleton.SafeThreadCall(HandleError);
                    return;
                }
                try
                {
                    var error = this.CodeGenInfo.Error;
                    if (error != null)
                    {
                        // With a primary project item, its tracking info is invalidated and the
                        // error goes to the task list; without one, a message box shows it
                        // instead.
                        if (codeGenInfo.PrimaryFpi != null)
                        {
                            codeGenTracker.InvalidateTrackingInfo(codeGenInfo.PrimaryFpi);
                            FileErrorTask.AddFileUpdateCodeError(codeGenInfo.PrimaryFpi.FileName, error);
                        }
                        else
                        {
                            var message = "Failed to update code.";
                            ICSharpCode.Core.MessageService.ShowException(error, message);
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure while reporting is only logged, so it never reaches the runner
                    // thread.
                    LoggingService.Error(ex);
                }
            }
        }
    }
}
