/*
 * Base for every wizard page. It holds the page's own error view model and current-page flag, and
 * it declares the labels, step and next/back validity that the wizard reads. The virtual hooks do
 * nothing by default. The wizard awaits OnMoveToNextPage before leaving a page and OnNavigated
 * after arriving. When going back, it calls OnMovedToPreviousPage on the page being left.
 */
using Ranorex.Common;
using Ranorex.Integrations.TestRail.Core;
using Ranorex.Mvvm;
using System.Threading.Tasks;

namespace Ranorex.Integrations.TestRail.Controls.ViewModels
{
    internal abstract class WizardBaseViewModel : ViewModel
    {
        private bool isCurrentPage;
        private ErrorViewModel errorViewModel;
        protected WizardBaseViewModel()
        {
            this.ErrorViewModel = new ErrorViewModel(false);
        }

        public bool IsCurrentPage
        {
            get => isCurrentPage;
            set
            {
                // The property change is raised only when the value actually changes.
                if (value == isCurrentPage)
                {
                    return;
                }

                isCurrentPage = value;
                OnPropertyChanged(nameof(IsCurrentPage));
            }
        }

        public ErrorViewModel ErrorViewModel
        {
            get => errorViewModel;
            set => SetProperty(ref errorViewModel, value);
        }

        public abstract string DisplayName { get; }

        public abstract string DisplaySubHeader { get; }

        public abstract WizardStep Step { get; }

        internal abstract bool IsMoveNextValid { get; }
        
        internal abstract bool IsMoveBackValid { get; }


        /// <summary>
        /// Returns an already completed task, so awaiting it continues at once.
        /// </summary>
        public virtual Task OnMoveToNextPage() => Task.FromResult<object>(null);

        public virtual Task OnNavigated() => Task.FromResult<object>(null);

        public virtual void OnMovedToPreviousPage()
        {
        }

    }
}
