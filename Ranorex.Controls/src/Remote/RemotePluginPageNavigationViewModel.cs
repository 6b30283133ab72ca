using System.Collections.Generic;
using System.Windows.Input;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.Remote
{
    /// <summary>
    /// The page stack of the endpoints pad: the current page is the last one pushed; the pad's buttons go home,
    /// back, to the add-endpoint page or refresh.
    /// </summary>
    internal abstract class RemotePluginPageNavigationViewModel : ViewModel
    {
        private readonly List<PageViewModel> pages = new List<PageViewModel>();

        protected RemotePluginPageNavigationViewModel()
        {
            CommandNavigateToHome = new DelegateCommand(NavigateToHome);
            CommandNavigateToAddEndpoint = new DelegateCommand(NavigateToAddEndpoint);
            CommandBack = new DelegateCommand(Back, () => pages.Count > 1);
            CommandRefresh = new DelegateCommand(Refresh);
        }

        public ICommand CommandNavigateToHome { get; }

        public ICommand CommandNavigateToAddEndpoint { get; }

        public ICommand CommandBack { get; }

        public ICommand CommandRefresh { get; }

        public PageViewModel CurrentPage => pages.Count > 0 ? pages[pages.Count - 1] : null;

        protected abstract void NavigateToHome();

        protected abstract void NavigateToAddEndpoint();

        protected abstract void Refresh();

        protected void Push(PageViewModel page)
        {
            pages.Add(page);
            OnPropertyChanged(() => CurrentPage);
        }

        protected void ClearNavigationStack()
        {
            pages.Clear();
            OnPropertyChanged(() => CurrentPage);
        }

        /// <summary>
        /// Leaves the current page; the root page stays.
        /// </summary>
        protected void Back()
        {
            if (pages.Count > 1)
            {
                pages.RemoveAt(pages.Count - 1);
                OnPropertyChanged(() => CurrentPage);
            }
        }
    }
}
