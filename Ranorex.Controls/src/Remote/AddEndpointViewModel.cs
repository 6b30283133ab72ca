/*
 * Drives the page for adding a remote endpoint. Choosing a technology asks the remote plug-in
 * service for that technology's add control. The Add command stays unavailable until that control
 * exists and reports endpoint info. Add registers the endpoint with the service and lets the
 * control finish up, storing any reported error message in Error. It then returns to the home
 * page. Cancel only navigates home.
 */
using System;
using System.Collections.Generic;
using System.Windows.Input;
using Ranorex.Core.Remote;
using Ranorex.Core.Remote.Service;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Controls.Remote
{
    /// <summary>
    /// The add-endpoint page: the technology chosen gives the remote plug-in's add control; Add registers the
    /// endpoint it describes and goes home.
    /// </summary>
    internal sealed class AddEndpointViewModel : PageViewModel
    {
        /// <summary>
        /// The shared service instance supplies the technologies and add controls and receives the
        /// new endpoint.
        /// </summary>
        private readonly IRemotePluginService service = RemotePluginService.Instance;
        private readonly Action navigateHome;
        private TechInfo selectedTechnology;
        private IAddEndpointControl addEndpointControl;

        public AddEndpointViewModel(Action navigateHome)
        {
            // Rejected up front, since both Add and Cancel end by calling it.
            this.navigateHome = navigateHome ?? throw new ArgumentNullException(nameof(navigateHome));
            Title = RemotePluginUiLocalization.EndpointsViewPageTitle;
            CommandAdd = new DelegateCommand(Add, () => addEndpointControl != null && addEndpointControl.Info.HasValue);
            CommandCancel = new DelegateCommand(navigateHome);
        }

        public override Boolean ShowActionButtons => false;

        public IEnumerable<TechInfo> Technologies => service.Technologies;

        public TechInfo SelectedTechnology
        {
            get { return selectedTechnology; }
            set
            {
                // The control is rebuilt only when the selection actually changes; clearing the
                // selection removes it.
                if (SetProperty(ref selectedTechnology, value, () => SelectedTechnology))
                {
                    AddEndpointControl = value == null ? null : service.CreateAddEndpointControl(value);
                }
            }
        }

        public IAddEndpointControl AddEndpointControl
        {
            get { return addEndpointControl; }
            private set { SetProperty(ref addEndpointControl, value, () => AddEndpointControl); }
        }

        public ICommand CommandAdd { get; }

        public ICommand CommandCancel { get; }

        public string Error { get; private set; }

        private void Add()
        {
            var info = addEndpointControl.Info.Value;
            service.Add(addEndpointControl.Plugin, info);
            // Navigation follows right after this call returns, without waiting for the error
            // callback.
            addEndpointControl.AfterEndpointAdded(info, ex => Error = ex.Message);
            navigateHome();
        }
    }
}
