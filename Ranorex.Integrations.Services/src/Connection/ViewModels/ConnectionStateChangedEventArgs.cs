/*
 * Immutable payload for ConnectionStateChanged: the state the sender asks the flow to enter, plus
 * optional error and warning texts that stay null when the caller leaves them out.
 */
using System;

namespace Ranorex.Integrations.Services.Connection.ViewModels
{
    public sealed class ConnectionStateChangedEventArgs : EventArgs
    {
        public ConnectionState ConnectionState { get; }
        public string ErrorMessage { get; }
        public string WarningMessage { get; }

        public ConnectionStateChangedEventArgs(ConnectionState connectionState, string errorMessage = null, string warningMessage = null)
        {
            ConnectionState = connectionState;
            ErrorMessage = errorMessage;
            WarningMessage = warningMessage;
        }
    }
}
