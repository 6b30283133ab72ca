/*
 * Drives a wizard over a fixed, non-empty array of pages. The continue and back commands first
 * call the current page's Continue or Back. SwitchPage then moves the index by an offset coerced
 * into 0 to pages.Length - 1. Each switch unsubscribes the old page, subscribes the new one,
 * refreshes the continue label and page number, calls Activate, and re-queries both commands.
 * Continuing from the last page raises Finished instead of switching.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Windows.Input;
using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Mvvm.ViewModels.Navigation
{
    public class NextWizardViewModel : ViewModel
    {
        /// <summary>
        /// Default back step. It is restored after every Back, so a remembered jump is used only
        /// once.
        /// </summary>
        private const int GoBackOnePage = -1;
        private readonly INextWizardPageViewModel[] pages;
        private readonly DelegateCommand commandContinue;
        private readonly DelegateCommand commandBack;
        private int zeroBasedCurrentPageIndex;
        private INextWizardPageViewModel currentPage;
        private Name continueActionName = new Name(Localization.Continue);
        private Name backActionName = new Name(Localization.Back);
        /// <summary>
        /// Negative offset that the next Back applies. ExecuteContinue sets it whenever the index
        /// actually changes.
        /// </summary>
        private int goBackOffset = GoBackOnePage;

        public NextWizardViewModel(params INextWizardPageViewModel[] pages)
        {
            pages.CheckNotNull(nameof(pages));
            // An empty array is rejected because the constructor reads pages[0] and activates it.
            pages.CheckNotEmpty(nameof(pages));
            this.pages = pages;
            commandBack = new DelegateCommand(ExecuteBack, () => CanGoBack);
            // Continue is disabled while the current page reports HasError.
            // HandleCurrentPagePropertyChanged re-queries this on every property change of the
            // page.
            commandContinue = new DelegateCommand(ExecuteContinue, () => !CurrentPage.HasError);
            currentPage = this.pages[0];
            ActivateNewCurrentPage();
        }

        public ICommand CommandContinue => commandContinue;

        public ICommand CommandBack => commandBack;

        public int PageCount => pages.Length;

        /// <summary>
        /// One-based for display: the first page reports 1.
        /// </summary>
        public int CurrentPageIndex => zeroBasedCurrentPageIndex + 1;

        public IEnumerable<INextWizardPageViewModel> Pages => pages;

        public INextWizardPageViewModel CurrentPage
        {
            get => currentPage;
            private set => SetProperty(ref currentPage, value);
        }

        public Name ContinueActionName
        {
            get => continueActionName;
            private set => SetProperty(ref continueActionName, value);
        }

        public Name BackActionName
        {
            get => backActionName;
            private set => SetProperty(ref backActionName, value);
        }

        private bool CanGoBack => zeroBasedCurrentPageIndex > 0;
        private bool IsLastPage => zeroBasedCurrentPageIndex == pages.Length - 1;

        private void ExecuteBack()
        {
            // Back on the first page does nothing, even if the command is executed without
            // checking CanExecute.
            if (CanGoBack)
            {
                // Back is called on the page being left, before the index changes.
                CurrentPage.Back();
                SwitchPage(goBackOffset);
                goBackOffset = GoBackOnePage;
            }
        }

        private void ExecuteContinue()
        {
            // Continue is called even on the last page. There its returned action is ignored, and
            // the index stays where it is.
            var continueAction = CurrentPage.Continue();
            if (IsLastPage)
            {
                Finished?.Invoke(this, EventArgs.Empty);
            }
            else
            {
                var previousPageIndex = zeroBasedCurrentPageIndex;
                SwitchPage(continueAction.Offset);
                // Remembers the jump so that Back returns to the page it came from, e.g. offset 3
                // from page 0 sets a back offset of -3. The back step is the distance actually
                // moved, so a clipped jump returns to the page it came from, and staying on the
                // page keeps the earlier back step.
                if (zeroBasedCurrentPageIndex != previousPageIndex)
                {
                    goBackOffset = previousPageIndex - zeroBasedCurrentPageIndex;
                }
            }
        }

        private void SwitchPage(int offset)
        {
            void DeactivateOldCurrentPage()
            {
                CurrentPage.PropertyChanged -= HandleCurrentPagePropertyChanged;
            }

            void SwitchPage()
            {
                // With offset 0 from StayOnPage the index is unchanged, yet the same page is still
                // unsubscribed, resubscribed and activated again.
                zeroBasedCurrentPageIndex =
                    (zeroBasedCurrentPageIndex + offset).CoerceTo(0, pages.Length - 1);
                CurrentPage = pages[zeroBasedCurrentPageIndex];
            }

            void UpdateWizardModelState()
            {
                commandBack.RaiseCanExecuteChanged();
                commandContinue.RaiseCanExecuteChanged();
            }

            // The order matters. The old page must be unsubscribed while CurrentPage still refers
            // to it, and activation and the command refresh must run after CurrentPage points at
            // the new page.
            DeactivateOldCurrentPage();
            SwitchPage();
            ActivateNewCurrentPage();
            UpdateWizardModelState();
        }

        private void ActivateNewCurrentPage()
        {
            // A page without its own label gets the localized default, so a label from an earlier
            // page does not carry over.
            ContinueActionName = CurrentPage.ContinueActionName.HasValue
                ? CurrentPage.ContinueActionName.Value
                : new Name(Localization.Continue);
            // This subscription lets edits on the page re-enable or disable Continue.
            CurrentPage.PropertyChanged += HandleCurrentPagePropertyChanged;
            OnPropertyChanged(nameof(CurrentPageIndex));
            // Activate runs last, once the label, the subscription and the page-number
            // notification are in place.
            CurrentPage.Activate();
        }

        private void HandleCurrentPagePropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            commandContinue.RaiseCanExecuteChanged();
        }

        /// <summary>
        /// Raised only from ExecuteContinue, when continuing on the last page.
        /// </summary>
        public event EventHandler<EventArgs> Finished;
    }
}
