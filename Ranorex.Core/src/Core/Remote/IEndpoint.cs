/*
 * An endpoint with a Guid identity and a status that combines disposal and property-change
 * notification with IRemoteEndpoint; ActivateConfig takes an optional configuration name.
 */
using Ranorex.Common.Types;
using Ranorex.Core.Remoting;
using Ranorex.Libs;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Ranorex.Core.Remote
{
    internal interface IEndpoint : INotifyDisposable, INotifyPropertyChanged, IRemoteEndpoint
    {
        Guid Id { get; }
        EndpointStatus Status { get; }

        void ActivateConfig(Opt<CIName> configName);

        Task DisconnectAsync();

        IEnumerable<INamedAction> Actions { get; }
    }
}
