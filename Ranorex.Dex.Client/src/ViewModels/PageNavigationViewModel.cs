/*
 * Each stack entry pairs a page with the pop mode it was pushed with, which decides what
 * CommandBack removes. Every change pauses the old top page, edits the stack, and then Navigated
 * activates the new top page, refreshes both command states and raises CurrentPage and Pages.
 * ICanGoNext pages receive the Next command's refresh callback on push, so their own changes
 * update the Next button.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Ranorex.Dex.Client.Common;

namespace Ranorex.Dex.Client.ViewModels
{
    /// <summary>
    /// Stack of pages; the top page is the current one. Wizards register what follows a page type
    /// with RegisterNextPageAfter or RegisterNextActionAfter, and CommandNext goes there.
    /// </summary>
    public abstract class PageNavigationViewModel : ViewModel
    {
        private readonly List<KeyValuePair<IPageViewModel, ViewPopMode>> pages = new List<KeyValuePair<IPageViewModel, ViewPopMode>>();
        /// <summary>
        /// Keyed by exact runtime type; a later registration for the same type replaces the earlier
        /// one.
        /// </summary>
        private readonly Dictionary<Type, Func<IPageViewModel>> nextPages = new Dictionary<Type, Func<IPageViewModel>>();
        private readonly Dictionary<Type, Action> nextActions = new Dictionary<Type, Action>();
        private readonly DelegateCommand commandNext;
        private readonly DelegateCommand commandBack;

        protected PageNavigationViewModel()
        {
            commandNext = new DelegateCommand(GoNext, CanGoNext);
            commandBack = new DelegateCommand(GoBack, () => pages.Count > 1);
            CommandNavigateToPage = new DelegateCommand<IPageViewModel>(NavigateTo);
            CommandHome = new DelegateCommand(() => NavigateToHome());
            CommandManageAgents = new DelegateCommand(() => NavigateToManageAgents());
        }

        public IPageViewModel CurrentPage => pages.Count > 0 ? pages[pages.Count - 1].Key : null;

        /// <summary>
        /// Returns a copied list, bottom page first.
        /// </summary>
        public IEnumerable<IPageViewModel> Pages => pages.Select(p => p.Key).ToList();

        public ICommand CommandNext => commandNext;

        public ICommand CommandBack => commandBack;

        public ICommand CommandNavigateToPage { get; }

        public ICommand CommandHome { get; }

        public ICommand CommandManageAgents { get; }

        public Action NavigateToHome { get; set; } = () => { };

        public Action NavigateToManageAgents { get; set; } = () => { };

        public void Push(IPageViewModel page)
        {
            Push(page, ViewPopMode.RemoveSelf);
        }

        public void Push(IPageViewModel page, ViewPopMode mode)
        {
            Pause();
            if (mode == ViewPopMode.ClearHistoryAndPush)
            {
                // Example: with stack [A, B], pushing C in ClearHistoryAndPush mode leaves [C], so
                // Back is disabled.
                pages.Clear();
            }

            pages.Add(new KeyValuePair<IPageViewModel, ViewPopMode>(page, mode));
            if (page is ICanGoNext next)
            {
                next.CanGoNextChanged = commandNext.RaiseCanExecuteChanged;
            }

            Navigated();
        }

        public void ClearNavigationStack()
        {
            Pause();
            // No Navigated call follows, so no page is activated and no change notifications are
            // raised until the next Push.
            pages.Clear();
        }

        protected void RegisterNextPageAfter<T>(Func<IPageViewModel> createNextPage) where T : IPageViewModel
        {
            nextPages[typeof(T)] = createNextPage;
        }

        protected void RegisterNextActionAfter<T>(Action action) where T : IPageViewModel
        {
            nextActions[typeof(T)] = action;
        }

        protected virtual void OnNavigated()
        {
            OnPropertyChanged(nameof(CurrentPage));
            OnPropertyChanged(nameof(Pages));
        }

        private bool CanGoNext()
        {
            var page = CurrentPage;
            // A subclass of a registered page type does not match, because GetType is compared
            // exactly.
            return page != null
                   && (nextPages.ContainsKey(page.GetType()) || nextActions.ContainsKey(page.GetType()))
                   && (!(page is ICanGoNext next) || next.CanGoNext);
        }

        private void GoNext()
        {
            var type = CurrentPage.GetType();
            // If both an action and a page are registered for the type, the action wins.
            if (nextActions.TryGetValue(type, out var action))
            {
                action();
            }
            else
            {
                Push(nextPages[type]());
            }
        }

        private void GoBack()
        {
            Pause();
            // The mode of the top page decides: RemoveAll empties the whole stack, leaving no
            // current page, otherwise only the top page goes. Example: [A, B(RemoveAll)] becomes
            // empty; [A, B(RemoveSelf)] becomes [A].
            var mode = pages[pages.Count - 1].Value;
            if (mode == ViewPopMode.RemoveAll)
            {
                pages.Clear();
            }
            else
            {
                pages.RemoveAt(pages.Count - 1);
            }

            Navigated();
        }

        private void NavigateTo(IPageViewModel page)
        {
            // Pages are matched by reference; a page not on the stack or already on top changes
            // nothing and pauses nothing.
            var index = pages.FindIndex(p => p.Key == page);
            if (index < 0 || index == pages.Count - 1)
            {
                return;
            }

            Pause();
            // Example: with [A, B, C, D], navigating to B removes C and D.
            pages.RemoveRange(index + 1, pages.Count - index - 1);
            Navigated();
        }

        private void Pause()
        {
            (CurrentPage as ILifecycleViewModel)?.OnPause();
        }

        private void Navigated()
        {
            (CurrentPage as ILifecycleViewModel)?.OnActive();
            // Refreshed after every stack change, since both predicates read the stack.
            commandNext.RaiseCanExecuteChanged();
            commandBack.RaiseCanExecuteChanged();
            OnNavigated();
        }
    }
}
