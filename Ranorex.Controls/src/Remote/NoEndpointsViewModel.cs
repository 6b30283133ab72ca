using System.Windows.Input;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.Remote
{
    /// <summary>
    /// View model for the view that is shown when no remote execution endpoints are configured.
    /// </summary>
    class NoEndpointsViewModel : PageViewModel
    {
        public ICommand CommandAddEndpoint { get; private set; }

        public override bool ShowActionButtons => false;
        public override bool ShowHomeButton => false;

        public NoEndpointsViewModel(System.Action addEndpoint)
        {
            Title = RemotePluginUiLocalization.EndpointsViewPageTitle;
            CommandAddEndpoint = new DelegateCommand(addEndpoint);
        }
    }
}
