/*
 * View model for the pending step of a connection flow: it reports ConnectionState.Pending and
 * supplies a caption that names the integration being connected.
 */
using System;

using Ranorex.Common.Types;
using Ranorex.Mvvm;

using ConnectionWizardResources = Ranorex.Integrations.Services.Connection.Resources.ConnectionWizardResources;

namespace Ranorex.Integrations.Services.Connection.ViewModels
{
    internal class ConnectionPendingViewModel : ViewModel, IConnectionStateViewModel
    {
        private readonly Name integrationName;
        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;     
               
        public ConnectionState ConnectionState => ConnectionState.Pending;
        /// <summary>
        /// Rebuilt on every read by formatting the resource text with the stored name.
        /// </summary>
        public string Caption => string.Format(ConnectionWizardResources.ConnectionPendingInfoText, integrationName);

        public ConnectionPendingViewModel(Name integrationName)
        {
            this.integrationName = integrationName;
        }
    }
}
