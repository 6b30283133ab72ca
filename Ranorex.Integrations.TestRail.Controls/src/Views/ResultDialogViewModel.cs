/*
 * Wraps a wizard result view model for a standalone dialog. Its own close command and the error
 * overlay's close command both become a RequestClose event, which the owning window answers by
 * closing. The protected parameterless constructor leaves both fields unset for the design-time
 * subclass.
 */
using System;
using Ranorex.Integrations.TestRail.Controls.ViewModels;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Integrations.TestRail.Controls.Views
{
    internal class ResultDialogViewModel : ViewModel
    {
        private WizardResultViewModel wizardResultViewModel;
        private DelegateCommand closeDialogCommand;
        public event EventHandler RequestClose;

        public ResultDialogViewModel(WizardResultViewModel wizardResultViewModel)
        {
            WizardResultViewModel = wizardResultViewModel;

            // Replacing the overlay's close command means dismissing an error closes the whole
            // dialog rather than just hiding the overlay.
            WizardResultViewModel.ErrorViewModel.CloseErrorOverlayCommand =
                new DelegateCommand(HandleCloseDialog);

            CloseDialogCommand = new DelegateCommand(HandleCloseDialog);
        }

        protected ResultDialogViewModel() {}

        private void HandleCloseDialog()
        {
            // If no window has subscribed, nothing happens.
            RequestClose?.Invoke(this, EventArgs.Empty);
        }

        public WizardResultViewModel WizardResultViewModel
        {
            get { return wizardResultViewModel; }
            set { SetProperty(ref wizardResultViewModel, value, nameof(WizardResultViewModel)); }
        }

        public DelegateCommand CloseDialogCommand
        {
            get { return closeDialogCommand; }
            set { SetProperty(ref closeDialogCommand, value, nameof(CloseDialogCommand)); }
        }
    }

    internal sealed class ResultDialogDesignTimeViewModel : ResultDialogViewModel
    {
        public ResultDialogDesignTimeViewModel()
        {
            WizardResultViewModel.ErrorViewModel = new ViewModels.DesignTime.ErrorDesignTimeViewModel();
        }
    }
}
