/*
 * Declares the replay service's controls: stopping, pausing and resuming a replay, two state
 * queries returned as strings, and IPingable's members.
 */
using Ranorex.Dex.Common;
using NLog;
using Newtonsoft.Json;
using static Ranorex.Core.IpcRemotingService;

namespace Ranorex.Core.Recorder
{
    /// <summary>
    /// Interface to the replay service.
    /// </summary>
    public interface IReplayService: IPingable
    {
        void Stop();
        string GetCurrentState();
        string GetCurrentExeState();

		void Pause();

		void Resume();
	}
}
