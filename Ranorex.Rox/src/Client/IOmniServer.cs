using System;
using System.Threading;
using System.Threading.Tasks;

namespace Ranorex.Rox.Client
{
    /// <summary>
    /// The code-intelligence server of a solution: requests go to it by command name.
    /// </summary>
    public interface IOmniServer
    {
        event EventHandler<OmniServerExitedEventArgs> OmniServerExited;
        event EventHandler<OmniServerFailureEventArgs> OmniServerFailure;

        Task<T> SendRequestAsync<T>(string command, Shared.Protocol.Request body);
        Task<T> SendRequestAsync<T>(string command, Shared.Protocol.Request body, CancellationToken cancellation);

        void Start(string solution);
        void Stop();
    }
}
