using static Ranorex.Core.IpcRemotingService;


namespace Ranorex.Core.Recorder
{
    /// <summary>Webservice related test suite execution</summary>
    public interface IReplayService : IPingable
    {
        /// <summary>
        /// Return a string corresponding to the XML-serialized state of the replayed test suite.
        /// 
        /// If no test suite is currently executed, an empty string is returned.
        /// </summary>
        string GetCurrentState();

        /// <summary>
        /// Return a string indicating the current state of test suite execution.
        /// </summary>
        string GetCurrentExeState();

        /// <summary>
        /// Return a string corresponding to the XML-serialized state of user visible settings.
        /// E.g. values of checkboxes that show/hide GUI elements.
        /// </summary>
        string GetCurrentUserSettings();

        /// <summary>Requests replay to be stopped</summary>
        void Stop();

        /// <summary>Requests replay to be stopped - executes asynchronously</summary>
        void StopAsync ();

        /// <summary>
        /// Requests replay to be paused - executes asynchronously
        /// </summary>
        void Pause();

        /// <summary>
        /// Requests replay to be resumed - executes asynchronously
        /// </summary>
        void Resume();
    }
}
