/*
 * View model for a form that adds a WebDriver endpoint. It holds the entered display name and URL
 * and builds an endpoint description once both are filled in. It also offers a command that
 * checks, without blocking, whether the URL is reachable through the endpoint service. The
 * connection state is three-valued: Connecting marks a running check, and Connected is null until
 * the check has finished. A design-time subclass fills in sample values for the designer.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

using Ranorex.Common.Extensions;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core.Remote;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;
using Ranorex.Plugin.Driver;

namespace Ranorex.Plugin.Controls
{
    internal class AddWebDriverEndpointViewModel : ViewModel
    {
        private readonly IEndpointService endpointService;
        private readonly DelegateCommand commandTestConnection;
        private string displayName = "";
        private string webDriverUrl = "";
        private bool connecting;
        private bool? connected;

        public AddWebDriverEndpointViewModel(IEndpointService endpointService)
        {
            this.endpointService = endpointService.CheckNotNull(nameof(endpointService));
            // The test command can run only while the URL has non-whitespace text.
            commandTestConnection = new DelegateCommand(TestConnection, () => !string.IsNullOrWhiteSpace(WebDriverUrl));
        }

        public string DisplayName
        {
            get => displayName;
            set => SetProperty(ref displayName, value);
        }

        public string WebDriverUrl
        {
            get => webDriverUrl;
            set
            {
                SetProperty(ref webDriverUrl, value, nameof(webDriverUrl));
                // Makes bound controls re-evaluate whether the test command is enabled after the
                // URL changes.
                commandTestConnection.RaiseCanExecuteChanged();
            }
        }

        public bool Connecting
        {
            get => connecting;
            set => SetProperty(ref connecting, value);
        }

        public bool? Connected
        {
            get => connected;
            set => SetProperty(ref connected, value);
        }

        public System.Windows.Input.ICommand CommandTestConnection => commandTestConnection;

        /// <summary>
        /// None unless both fields hold non-whitespace text; otherwise every read builds a new
        /// object with a freshly generated Id, with additional capabilities preset to an empty
        /// string.
        /// </summary>
        public Opt<IEndpointInfo> EndpointInfo
        {
            get
            {
                if (string.IsNullOrWhiteSpace(DisplayName) || string.IsNullOrWhiteSpace(WebDriverUrl))
                    return Opt<IEndpointInfo>.None;

                return new MutableEndpointInfo
                {
                    Id = Guid.NewGuid(),
                    DisplayName = DisplayName.ToName(),
                    Url = WebDriverUrl,
                    
                    PluginData = new Dictionary<Readable, string>{
                        { WebDriverEndpoint.AdditionalCapabilities, string.Empty }}
                }.ToOpt<IEndpointInfo>();

            }

        }

        private void TestConnection()
        {
            Connecting = true;
            // Null clears the result of an earlier check while the new one runs.
            Connected = null;

            // The continuation is scheduled on the caller's synchronization context, so
            // OnReachable updates the bound properties on that thread; this needs a current
            // synchronization context when the command runs.
            endpointService.IsReachableAsync(WebDriverUrl)
                .ContinueWith(OnReachable, TaskScheduler.FromCurrentSynchronizationContext());
        }

        private void OnReachable(Task<bool> reachableTask)
        {
            Connecting = false;
            if (reachableTask.Exception != null)
            {
                // Marks every inner exception as handled, so a failed check is reported as not
                // connected rather than rethrown.
                reachableTask.Exception.Handle(_ => true);
                Connected = false;
            }
            else
                Connected = reachableTask.Result;
        }
    }

    /// <summary>
    /// Parameterless constructor with fixed sample values for the designer.
    /// </summary>
    internal sealed class AddWebDriverEndpointViewModelDesignTime : AddWebDriverEndpointViewModel
    {
        public AddWebDriverEndpointViewModelDesignTime()
            : base(new EndpointService(() => true))
        {
            DisplayName = "Design time endpoint";
            WebDriverUrl = "http://localhost/wd/hub";
            Connected = true;
        }
    }
}
