/*
 * Provides replay status and control as a remoting object reachable over IPC. Status calls read
 * execution state from a test-suite monitor created once in the constructor and return JSON or a
 * display string. Stop, StopAsync, Pause and Resume act on the running replay. Failures in status
 * calls come back as the exception message text instead of being thrown to the caller.
 */
namespace Ranorex.Core.Recorder
{
    using Ranorex.Core.Monitoring;
    using Ranorex.Common.Extensions;
    using Ranorex.Controls;
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    public class ReplayIpcService : MarshalByRefObject, IReplayService, IpcRemotingService.IPingable
    {
        private readonly ITestSuiteMonitor monitor;

        public ReplayIpcService()
        {
            monitor = TestSuiteMonitorFactory.CreateMonitor();
        }

        /// <summary>
        /// Has an empty body; a call that completes shows only that the service is reachable.
        /// </summary>
        public void Ping()
        {}


        public string GetCurrentExeState()
        {
            try
            {
                var state = monitor.GetExecutionState();

                // add the current abort key so the UI can display it in case of custom abort key
                state.AbortKey = Keyboard.AbortKey;
                state.PauseKey = Keyboard.PauseKey;

                // The serialized state includes the key settings added above.
                return Newtonsoft.Json.JsonConvert.SerializeObject(state);
            }
            catch (Exception e)
            {
                // On failure, callers get plain message text instead of JSON, so they must handle
                // both forms.
                return e.Message;
            }
        }
        
        public string GetCurrentUserSettings()
        {
            // Reports the progress form's opacity, position and size as JSON.
            var state = new TestMonitorUserSettings
            {
                ProgressOpacity = ProgressForm.Opacity,
                BoundsSet = ProgressForm.BoundsSet,
                PositionX = ProgressForm.PositionX,
                PositionY = ProgressForm.PositionY,
                Width = ProgressForm.Width,
                Height = ProgressForm.Height
            };
            return Newtonsoft.Json.JsonConvert.SerializeObject(state);
        }

        public void Stop()
        {
            try
            {
                ProcessAbortListener.AbortingProcess();
            }
            catch (Exception)
            {
                // nop
            }

            // The exit with code -99 is scheduled 10 seconds after the abort request, whether or
            // not the abort succeeded, and Stop returns at once.
            Task.Delay(TimeSpan.FromSeconds(10)).ContinueWith(_ => Environment.Exit(-99), TaskScheduler.Default);
        }

            public string GetCurrentState()
        {
            // Gives "Case \ Module" when both parts are set, otherwise whichever part is present,
            // e.g. ("", "Login") gives "Login".
            string CreateStateString(string parentTestCaseName, string moduleName) =>
                parentTestCaseName.IsNullOrEmpty() || moduleName.IsNullOrEmpty()
                    ? parentTestCaseName + moduleName
                    : $"{parentTestCaseName} \\ {moduleName}";

            try
            {
                var state = monitor.GetExecutionState();
                return CreateStateString(state.ParentTestCaseName, state.ModuleName);
            }
            catch (Exception e)
            {
                return e.Message;
            }
        }

        public void StopAsync()
        {
            // Runs Stop on the default scheduler after a 300 ms sleep, so the remote call returns
            // before the abort starts.
            Task.Factory.StartNew(() =>
            {
                Libs.Threading.ThreadOps.TracedSleep(300);
                Stop();
            }, CancellationToken.None, TaskCreationOptions.None, TaskScheduler.Default);
        }

        public void Pause()
        {
            // Pause and Resume only pass a request to the shared pause/resume service.
            PauseResumeServiceFactory.GetPauseResumeService().RequestPause();
        }

        public void Resume()
        {
            PauseResumeServiceFactory.GetPauseResumeService().RequestResume();
        }
    }
}
