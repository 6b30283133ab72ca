/*
 * View model for the failure step of a connection flow. It holds the error text to display and
 * reports ConnectionState.Failure. Its Try Again command raises ConnectionStateChanged asking for
 * ConnectionState.Initial, with no messages attached, so whoever listens can move the flow back to
 * the login step.
 */
using System;

using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Integrations.Services.Connection.ViewModels
{
    internal class ConnectionFailedViewModel: ViewModel, IConnectionStateViewModel
    {
        public event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        private DelegateCommand tryAgainCommand;

        public ConnectionFailedViewModel(string errorMessage)
        {
            errorMessage.CheckNotNull(nameof(errorMessage));

            ErrorMessage = errorMessage;
            TryAgainCommand = new DelegateCommand(MoveBackToLoginPage);
        }
  
        public ConnectionState ConnectionState => ConnectionState.Failure;

        public string ErrorMessage { get; }

        public DelegateCommand TryAgainCommand
        {
            get => (tryAgainCommand);
            set
            {
                tryAgainCommand = value;
                OnPropertyChanged(nameof(tryAgainCommand));
            }
        }

        private void MoveBackToLoginPage()
        {
            // With no subscriber, the null-conditional call does nothing, so running the command
            // then has no effect.
            ConnectionStateChanged?.Invoke(this, new ConnectionStateChangedEventArgs(ConnectionState.Initial));
        }
    }
}
