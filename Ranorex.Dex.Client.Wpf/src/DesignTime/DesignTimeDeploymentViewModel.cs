/*
 * Fills a page navigation model with three titled sample pages so the designer has a stack to
 * show. Push is called with Welcome, then Agents, then Results.
 */
using Ranorex.Dex.Client.ViewModels;

namespace Ranorex.Dex.Client.Panel.DesignTime
{
    public sealed class DesignTimeDeploymentViewModel : PageNavigationViewModel
    {
        public DesignTimeDeploymentViewModel()
        {
            Push(new Page("Welcome"));
            Push(new Page("Agents"));
            Push(new Page("Results"));
        }

        private sealed class Page : PageViewModel
        {
            public Page(string title)
            {
                Title = title;
            }
        }
    }
}
