/*
 * Current connection state of a view model, with a change event.
 */
using System;

namespace Ranorex.Integrations.Services.Connection.ViewModels
{
    public interface IConnectionStateViewModel
    {
        event EventHandler<ConnectionStateChangedEventArgs> ConnectionStateChanged;

        ConnectionState ConnectionState { get; }
    }
}
