/*
 * Creates a new replay service proxy for the given process id on each call.
 */
using Ranorex.Core.Recorder;

namespace Ranorex.Dex.Components.TestExecution.Env
{
    internal sealed class ReplayServiceFactory : IReplayServiceFactory
    {
        public IReplayService Create(int processId)
        {
            return new ReplayServiceProxyCore(processId);
        }
    }
}
