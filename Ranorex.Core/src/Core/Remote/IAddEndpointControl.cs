/*
 * Control for adding an endpoint to a plugin; Info is wrapped in Opt, so it may be absent, and
 * AfterEndpointAdded reports errors through onError.
 */
using Ranorex.Common.Types;
using System;
using System.ComponentModel;
using System.Threading.Tasks;

namespace Ranorex.Core.Remote
{
    internal interface IAddEndpointControl : INotifyPropertyChanged
    {
        RemotePlugin Plugin { get; }
        Opt<IEndpointInfo> Info { get; }
        int NumberOfSteps { get; }

        Task AfterEndpointAdded(IEndpointInfo info, Action<Exception> onError);
    }
}
