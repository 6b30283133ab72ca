/*
 * Reads the current test state and monitor user settings from a replay process over IPC. Each
 * getter first pings the proxy and returns null if it is not alive. Otherwise it deserializes the
 * JSON text the service returns.
 */
using Newtonsoft.Json;
using Ranorex.Core;
using Ranorex.Core.Recorder;

namespace TestExecMonitor.ReplayProxy
{
    /// <summary>
    /// Get replay runtime informations.
    /// </summary>
    internal sealed class ReplayServiceProxy
    {
        private readonly IReplayService proxy;
        private readonly string serviceTypeName = "ReplayIpcService";

        public ReplayServiceProxy(int testProcessId)
        {
            // The endpoint name includes the test process id, so for process 1234 it is
            // ReplayIpcService1234.
            proxy = Ranorex.Core.Ipc.IpcTransportSelector.Connect<IReplayService>(serviceTypeName + testProcessId, serviceTypeName);
        }

        public TestExeState GetCurrentState()
        {
            // A null result tells the caller the service could not be reached.
            if (!Ranorex.Core.Ipc.IpcRemotingService.IsProxyAlive((IpcRemotingService.IPingable)proxy))
                return null;

            return JsonConvert.DeserializeObject<TestExeState>(proxy.GetCurrentExeState());
        }

        /// <summary>
        /// The settings to use for the current user UI
        /// </summary>
        public TestMonitorUserSettings GetCurrentUserSettings()
        {
            if (!Ranorex.Core.Ipc.IpcRemotingService.IsProxyAlive((IpcRemotingService.IPingable)proxy))
                return null;

            return JsonConvert.DeserializeObject<TestMonitorUserSettings>(proxy.GetCurrentUserSettings());
        }
    }
}
