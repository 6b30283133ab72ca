/*
 * Validates a finished merge and lets the user finish, abort or save despite errors.
 * StartValidation stores the result and then either reports its merge error at once or runs
 * Validate on a worker task. ValidationDone sets Status and ErrorMessage, logs and tracks
 * failures, and sets the application exit code. Finish and Ignore are enabled only for a stored
 * result without a merge error. Each command that ends the dialog raises CloseRequested for the
 * owner.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using Ranorex.Common.Validation;
using Ranorex.Controls.Services;
using Ranorex.Controls.Wpf.Services;
using Ranorex.Libs.Xml;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;
using Ranorex.SharedWeb.ObroNix;
using NLog;
using Ranorex.Tools.ViewModels.Interfaces;

namespace Ranorex.Tools.ViewModels.Implementations.Runtime
{
    internal sealed class MergeValidationViewModel : ViewModel, ICanTriggerClose
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// A static instance preset to Error status, created when the type is first used.
        /// </summary>
        public static readonly MergeValidationViewModel DesignTime = new MergeValidationViewModel(new WpfMessageBoxService()) { Status = ValidationStatus.Error };
        private readonly IMessageBoxService messageService;
        private readonly DelegateCommand commandFinish;
        private readonly DelegateCommand commandIgnore;

        private ValidationStatus status;
        private Logic.Merging.MergeResult<XmlNode> mergeResult;

        public event EventHandler CloseRequested;

        public ValidationStatus Status
        {
            get => this.status;
            set => this.SetProperty(ref this.status, value, nameof(this.Status));
        }

        private string errorMessage = string.Empty;

        public string ErrorMessage
        {
            get => this.errorMessage;
            set => this.SetProperty(ref this.errorMessage, value, nameof(this.ErrorMessage));
        }

        public ICommand CommandFinish => this.commandFinish;

        public ICommand CommandAbort { get; }

        public ICommand CommandIgnore => this.commandIgnore;

        public Logic.Merging.FileType FileType { get; set; }

        internal MergeValidationViewModel(IMessageBoxService messageService)
        {
            this.messageService = messageService.CheckNotNull(nameof(messageService));

            // Finish and Ignore both use HasSaveableResult as their enabled check, while Abort is
            // always enabled.
            this.commandFinish = new DelegateCommand(this.ExecuteFinish, this.HasSaveableResult);
            this.CommandAbort = new DelegateCommand(this.ExecuteAbort);
            this.commandIgnore = new DelegateCommand(this.ExecuteIgnore, this.HasSaveableResult);
        }

        public void StartValidation(Logic.Merging.MergeResult<XmlNode> result)
        {
            this.mergeResult = result;

            // Both commands were disabled while mergeResult was null, so their enabled state must
            // be queried again now that it is set.
            this.commandIgnore.RaiseCanExecuteChanged();
            this.commandFinish.RaiseCanExecuteChanged();

            if (result.MergeError.HasValue)
            {
                ValidationDone(false, result.MergeError.Value);
                return;
            }

            // The task is not awaited. RunValidationAsync catches any exception from Validate
            // itself and reports it through ValidationDone.
            _ = RunValidationAsync(result);
        }

        private async Task RunValidationAsync(Logic.Merging.MergeResult<XmlNode> result)
        {
            var success = false;
            Exception error = null;
            try
            {
                // Validate runs on the thread pool. If StartValidation was called on the UI
                // thread, the await resumes there, so ValidationDone updates properties on that
                // thread.
                success = await Task.Run(() => result.Validate());
            }
            catch (Exception e)
            {
                error = e.Unwrap();
            }

            // If Validate returns false without throwing, error is still null here, and the
            // fallback message and logging branch are used.
            ValidationDone(success, error);
        }

        private bool HasSaveableResult()
        {
            if (this.mergeResult == null)
                return false;

            // A result that failed validation still counts as saveable. Status is not checked,
            // which is what lets Ignore save such a result.
            return !this.mergeResult.MergeError.HasValue;
        }

        private void ValidationDone(bool success, Exception error)
        {
            if (!success)
            {
                this.Status = ValidationStatus.Error;
                this.ErrorMessage = error?.Message ?? "Validation failed (no error details available).";

                if (error != null)
                {
                    logger.Error(error, "Merge validation failed");
                    Ranorex.Core.RxTelemetry.Client.Track(Ranorex.Core.RxTelemetry.Events.MergeTool.CorruptedFile(this.FileType.ToString(), error.Message, error.StackTrace));
                }
                else
                {
                    logger.Error("Merge validation failed (no error information available).");
                    Ranorex.Core.RxTelemetry.Client.Track(Ranorex.Core.RxTelemetry.Events.MergeTool.CorruptedFile(this.FileType.ToString(), "No exception available.", "No stacktrace available."));
                }
                // The exit code follows the latest validation outcome.
                MagicMerger.App.ExitCode = MagicMerger.ExitCodes.Failure;
            }
            else
            {
                this.Status = ValidationStatus.Ok;
                this.ErrorMessage = string.Empty;
                MagicMerger.App.ExitCode = MagicMerger.ExitCodes.Success;
            }
        }

        private void ExecuteFinish()
        {
            // Closes without calling Save.
            this.OnCloseRequested();
        }

        private void ExecuteAbort()
        {
            var saveableResult = this.HasSaveableResult();
            // Confirmation is asked only when there is a saveable result. With no result, or with
            // a merge error, Abort closes at once. Answering No keeps the dialog open.
            if (saveableResult &&
                this.messageService.Show("Do you really want to discard your changes, you will loose all progress.", "Confirmation", MessageBoxButton.YesNo, MessageBoxImage.Question) !=
                MessageBoxResult.Yes)
            {
                return;
            }
            Ranorex.Core.RxTelemetry.Client.Track(Ranorex.Core.RxTelemetry.Events.MergeTool.ConflictAbortAction("Abort"));
            this.OnCloseRequested();
        }

        private void ExecuteIgnore()
        {
            // Always asks first. Only a Yes answer tracks the action, saves and closes.
            if (this.messageService.Show(
                    "Do you really want to save these changes. You will not be able to open this file in Ranorex Studio. You will need to correct the file manually.",
                    "Confirmation",
                    MessageBoxButton.YesNo, MessageBoxImage.Question) !=
                MessageBoxResult.Yes)
            {
                return;
            }
            Ranorex.Core.RxTelemetry.Client.Track(Ranorex.Core.RxTelemetry.Events.MergeTool.ConflictAbortAction("Ignore"));
            // This is reachable only through the enabled command, so mergeResult is set and has no
            // merge error here.
            this.mergeResult.Save();

            this.OnCloseRequested();
        }

        private void OnCloseRequested()
        {
            this.CloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
