/*
 * Picks the dialog's page and moves it from conflict resolution to merge validation. Invalid input
 * or a help request shows only the help page. Otherwise the resolution page is shown. When
 * ResolveConflictsAsync finishes, its result goes to a new MergeValidationViewModel, whose close
 * request is forwarded through CloseRequested.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using Ranorex.Common.Validation;
using Ranorex.Controls.Wpf.Services;
using Ranorex.Libs.Xml;
using Ranorex.Mvvm;
using Ranorex.Tools.Utils.Input;
using Ranorex.Tools.ViewModels.Interfaces;

namespace Ranorex.Tools.ViewModels.Implementations.Runtime
{
    internal sealed class ConflictDialogVm : ViewModel, IConflictDialogVm, ICanTriggerClose
    {
        public event EventHandler CloseRequested;
        
        public ConflictDialogVm(IConflictResolutionVm conflictResolutionVm, IHelpViewModel helpViewModel, AppInput appInput)
        {
            conflictResolutionVm.CheckNotNull(nameof(conflictResolutionVm));
            helpViewModel.CheckNotNull(nameof(helpViewModel));
            appInput.CheckNotNull(nameof(appInput));

            if (!appInput.IsValid || appInput.HelpRequested)
            {
                this.CurrentPage = helpViewModel;
                return;
            }

            this.CurrentPage = conflictResolutionVm;
            // TaskScheduler.FromCurrentSynchronizationContext throws when the constructor runs
            // without a synchronization context. With one, such as the WPF UI thread, the
            // continuation runs there and may change CurrentPage and show message boxes.
            conflictResolutionVm.ResolveConflictsAsync().ContinueWith(
                t =>
                {
                    if (t.IsFaulted || t.IsCanceled)
                    {
                        // A cancelled task carries no exception, so the fixed text is shown
                        // instead.
                        MessageBox.Show(t.Exception?.GetBaseException().Message ?? "Conflict resolution was cancelled.");
                        this.OnCloseRequested();
                        return;
                    }

                    var mergeValidationViewModel = new MergeValidationViewModel(new WpfMessageBoxService())
                    {
                        FileType = conflictResolutionVm.FileType,
                    };
                    // The handler is subscribed and the page shown before StartValidation, which
                    // can report a merge error synchronously.
                    mergeValidationViewModel.CloseRequested += (s, e) => this.OnCloseRequested();
                    this.CurrentPage = mergeValidationViewModel;
                    mergeValidationViewModel.StartValidation(t.Result);
                },
                TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void OnCloseRequested()
        {
            this.CloseRequested?.Invoke(this, EventArgs.Empty);
        }

        private object currentPage;

        public object CurrentPage
        {
            get => this.currentPage;
            set => this.SetProperty(ref this.currentPage, value, nameof(this.CurrentPage));
        }
    }
}
