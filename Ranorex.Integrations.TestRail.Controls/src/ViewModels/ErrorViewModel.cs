/*
 * Holds the error state of one wizard page for display as an overlay: a flag, the message to show,
 * and whether the parent should close. SetError has three forms. The first builds an
 * OverlayMessageViewModel from caption, message and severity and passes it to the second, which
 * sets all three values. The third copies the state of another ErrorViewModel, for example to
 * raise a page's error to its container. ResolveError clears only the flag.
 */
namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    using Ranorex.Mvvm;
    using Ranorex.Mvvm.Commands;

    internal class ErrorViewModel : ViewModel
    {
        private bool hasError;
        private OverlayMessageViewModel overlayMessageViewModel;
        private bool shouldCloseParent;
        private DelegateCommand closeErrorOverlayCommand;

        public ErrorViewModel(bool hasError = false)
        {
            HasError = hasError;
        }

        public void SetError(string caption, string message, Severity severity, bool shouldCloseParent = false)
        {
            SetError(shouldCloseParent, new OverlayMessageViewModel(severity, caption, message));
        }

        public void SetError(bool shouldCloseParent, OverlayMessageViewModel overlayMessageViewModel)
        {
            HasError = true;
            ShouldCloseParent = shouldCloseParent;
            OverlayMessageViewModel = overlayMessageViewModel;
        }

        /// <summary>
        /// Copies HasError even when it is false, so this instance's error is cleared whenever the
        /// source has none.
        /// </summary>
        public void SetError(ErrorViewModel currentPageErrorViewModel)
        {
            HasError = currentPageErrorViewModel.HasError;
            OverlayMessageViewModel = currentPageErrorViewModel.OverlayMessageViewModel;
            ShouldCloseParent = currentPageErrorViewModel.ShouldCloseParent;
        }

        /// <summary>
        /// Only the flag is reset. The overlay message and ShouldCloseParent keep their last values
        /// until the next SetError replaces them.
        /// </summary>
        public void ResolveError()
        {
            HasError = false;
        }

        public bool HasError
        {
            get
            {
                return hasError;
            }

            set
            {
                SetProperty(ref hasError, value);
            }
        }

        public bool ShouldCloseParent
        {
            get
            {
                return shouldCloseParent;
            }

            set
            {
                SetProperty(ref shouldCloseParent, value);
            }
        }

        public OverlayMessageViewModel OverlayMessageViewModel
        {
            get
            {
                return overlayMessageViewModel;
            }

            set
            {
                SetProperty(ref overlayMessageViewModel, value);
            }
        }

        /// <summary>
        /// Nothing in this class assigns the command; whoever hosts the overlay has to set it.
        /// </summary>
        public DelegateCommand CloseErrorOverlayCommand
        {
            get
            {
                return closeErrorOverlayCommand;
            }

            set
            {
                SetProperty(ref closeErrorOverlayCommand, value);
            }
        }
    }
}
