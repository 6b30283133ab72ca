/*
 * View model for the connected step of a connection flow: it shows the user name it was given and
 * an optional warning, and it reports ConnectionState.Success. Its Logout command raises
 * ConnectionStateChanged asking for ConnectionState.Initial, and the listener takes the flow back
 * to its start. The property setters go through the base class's SetProperty.
 */
using System;

using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Contracts.Credential;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;
using ConnectionWizardResources = Ranorex.Integrations.Services.Connection.Resources.ConnectionWizardResources;

namespace Ranorex.Integrations.Services.Connection.ViewModels
{
    internal class ConnectionSuccessfulViewModel: ViewModel, IConnectionStateViewModel
    {
        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        public ConnectionSuccessfulViewModel(string userName)
        {
            UserName = userName;

            LogoutCommand = new DelegateCommand(ExecuteLogoutCommand);
        }

        private void ExecuteLogoutCommand()
        {
            // Only the target state is sent, with no error or warning text, and with no
            // subscribers nothing happens.
            ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(ConnectionState.Initial));
        }

        public ConnectionState ConnectionState => ConnectionState.Success;

        private string userName;
        public string UserName
        {
            get { return userName; }
            set { SetProperty(ref userName, value, nameof(userName)); }
        }

        private DelegateCommand logoutCommand;
        public DelegateCommand LogoutCommand
        {
            get { return logoutCommand; }
            set { SetProperty(ref logoutCommand, value, nameof(logoutCommand)); }
        }

        private string warningMessage;
        public string WarningMessage
        {
            get { return warningMessage; }
            set { SetProperty(ref warningMessage, value, nameof(WarningMessage)); }
        }

        /// <summary>
        /// Null and empty both count as no warning: WarningMessage = "" gives false, while any
        /// non-empty text gives true.
        /// </summary>
        public bool HasWarnings => !string.IsNullOrEmpty(WarningMessage);
    }
}
