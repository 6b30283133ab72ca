/*
 * Runs a packaged binary test executable as a child process and turns its exit into a step result.
 * ExecuteStep validates the arguments, the executable and its test-suite files, enables the
 * session watcher, and starts the process with an adapted report path. It then polls every two
 * seconds until the process exits, reporting either trial-popup detection or the replay service's
 * execution state. Cancel, Pause, Resume and GetStatus reach the running process through a
 * replay-service proxy created from its process id, and kill the process when the proxy call
 * throws. A nonzero exit code becomes a session error when the watcher saw a disconnect or lock.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using NLog;
using Ranorex.Common;
using Ranorex.Common.Extensions;
using Ranorex.Common.Process;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Core.Recorder;
using Ranorex.Dex.Common;
using Ranorex.Dex.Common.Types;
using Ranorex.Dex.Common.Types.Progress;
using Ranorex.Dex.Common.Util;
using Ranorex.Dex.Common.Util.Math;
using Ranorex.Dex.Components.TestExecution.Env;
using Ranorex.Dex.Components.TestExecution.Internal.Env;
using Ranorex.Dex.Infrastructure;
using Ranorex.Dex.Localization;
using Newtonsoft.Json;

namespace Ranorex.Dex.Components.TestExecution.Steps
{
    internal sealed class ExecuteBinTestStep : ExecutionStep, ICancelable, IPauseable
    {
        internal static class ReportPathCalculator
        {
            private const string ReportArg = "/rf:";

            /// <summary>
            /// Appends the report switch pointing at basePath only when the arguments don't already
            /// contain it, so a caller-supplied report path wins. For example, '/x' becomes '/x
            /// /rf:"&lt;basePath&gt;"', while '/rf:out /x' is returned unchanged.
            /// </summary>
            public static string Calc(AbsoluteDirPath basePath, string arguments)
            {
                if (!arguments.Contains(ReportArg))
                {
                    // "" is necessary because path could contain whitespaces
                    arguments += $" {ReportArg}\"{basePath}\"";
                }

                return arguments;
            }
        }

        /// <summary>
        /// This is the window property that GetProp reads on the test process's main window; a
        /// nonzero handle there means the trial dialog is showing.
        /// </summary>
        private const string TrialDialogPropName = "RanorexTrialDialog";

        private readonly IReplayServiceFactory replayServiceFactory;
        /// <summary>
        /// Cancel signals this source, while ExecuteStep and the polling loop only read its token.
        /// Cancellation therefore takes effect at their next check rather than interrupting a
        /// running call.
        /// </summary>
        private readonly CancellationTokenSource cancelTokenSource = new CancellationTokenSource();
        private readonly string testExecutionArguments;
        private readonly IWindowsSessionWatcher sessionWatcher;
        /// <summary>
        /// This is the pause between status polls, so an exit or cancel is noticed up to about two
        /// seconds late.
        /// </summary>
        private readonly int statusPollTimeMs = 2000;
        /// <summary>
        /// This is set when the test process starts. Cancel, Pause, Resume, GetStatus and
        /// KillTestProcess map over it to reach that process.
        /// </summary>
        private Opt<IProcess> currentProcess;

        public ExecuteBinTestStep(
                IReplayServiceFactory     replayServiceFactory,
                IWindowsSessionWatcher    sessionWatcher,
                string                    testExecutionArguments,
                Interval<MsgProgress>     interval
            )
        :       base(interval)
        {
            this.replayServiceFactory   = replayServiceFactory;
            this.testExecutionArguments = testExecutionArguments;
            this.sessionWatcher         = sessionWatcher.CheckNotNull(nameof(sessionWatcher));
            // Routes the watcher's messages into this step's logger, replacing whatever callbacks
            // it had before.
            this.sessionWatcher.LogError = m => logger.Error(m);
            this.sessionWatcher.LogInfo = m => logger.Info(m);
        }

        protected override TestExecutionStepResult ExecuteStep(StepExecutionInformation config, ProgressLogger progress)
        {
            void Log(string m) => this.Log(progress, m, 0);
            void LogStatus(TestExeState m) => this.Log(progress, m, 0);

            // A cancel requested before the step runs returns the cancel result without launching
            // anything.
            if (IsCanceled)
            {
                return CreateCancelResult(config);
            }

            var testExePackageDir = AbsoluteDirPath.FromString(config.TestExecutionPackage);
            Log($"Searching for binary test executable in '{testExePackageDir}'.");

            // Each failed check below returns a Fatal result before the session watcher is enabled
            // or any process starts.
            var optionalTestExecutionArgs = TestExecutionArguments.FromString(testExecutionArguments);

            if (!optionalTestExecutionArgs.HasValue)
            {
                var message = $"Failed to read test execution arguments ({testExecutionArguments ?? "null"}).";
                Log(message);
                return new TestExecutionStepResult(Result.Fatal("Invalid test arguments.", message), config);
            }

            var executable = AbsoluteFilePath.WithPath(testExePackageDir).AndFile(optionalTestExecutionArgs.Value.Executable);

            if (!fileSystem.File.Exists(executable))
            {
                var message = $"Failed to find test-executable {executable}.";
                Log(message);
                return new TestExecutionStepResult(Result.Fatal("No executable found.", message), config);
            }

            if (!fileSystem.FindTestSuiteFiles(executable).Any())
            {
                var message = $"Failed to find any test-suite for test-executable {executable.File}.";
                Log(message);
                return new TestExecutionStepResult(Result.Fatal("No test-suite found.", message), config);
            }

            // Enable and Disable bracket the process run, so the session checks after it cover the
            // time the tests were running.
            sessionWatcher.Enable();

            Log($"Executing {testExecutionArguments}");

            var arguments = WithAdaptedReportFilePath(testExePackageDir, optionalTestExecutionArgs.Value.Arguments);

            // Trim removes the leading space when the adapted arguments are empty, as well as any
            // trailing whitespace.
            arguments = (arguments + " /net10Launcher").Trim();
            Log("net10 Dex: stamped /net10Launcher so the test process hosts replay over named pipes.");

            // currentProcess is assigned before the blocking wait, so Cancel, Pause and Resume can
            // reach the process while it runs.
            IProcess? processTmp = process.Start(executable.Value, arguments, testExePackageDir.Value);
            currentProcess = processTmp.ToOpt();
            WaitForProcessExit(processTmp, LogStatus, Log);
            sessionWatcher.Disable();

            // After a cancel the polling loop returns without waiting for exit, so the cancel
            // result is returned even if the process is still stopping.
            if (IsCanceled)
            {
                return CreateCancelResult(config);
            }

            if (processTmp.HasExited)
            {
                var exitCode = processTmp.ExitCode;

                if (exitCode != 0)
                {
                    Log($"Trace process.ExitCode != 0 {exitCode}");

                    // A disconnect is checked before a lock, so a run that saw both is reported as
                    // an inactive session. These checks happen only for a nonzero exit code, so a
                    // successful run is never reclassified.
                    if (sessionWatcher.SessionWasDisconnected)
                    {
                        Log("User interaction: No active session");
                        return new TestExecutionStepResult(Result.Error(ClientDomainMsg.ExecutionFailedSessionInactive,
                            ClientDomainMsg.TestExecutionFailedSessionInactive), config);
                    }

                    if (sessionWatcher.SessionWasLocked)
                    {
                        Log("User interaction: No active session");
                        return new TestExecutionStepResult(Result.Error(ClientDomainMsg.ExecutionFailedSessionLocked,
                            ClientDomainMsg.TestExecutionFailedSessionLocked), config);
                    }
                }

                // Reached for exit code 0, or for a nonzero code with no session problem.
                // FromExitCode maps 0 to success and any other code to a generic execution error.
                var result = new TestExecutionStepResult(FromExitCode(exitCode), config);
                Log($"Execution finished with result {result.StepResult.OverallResult} .");
                return result;
            }

            Log("Execution still in progress");
            return new TestExecutionStepResult(Result.Success("Execution still in progress"), config);
        }

        private bool IsCanceled => cancelTokenSource.Token.IsCancellationRequested;

        private void Log(ProgressLogger l, string m, int p) => l.Log(m, p);
        private void Log(ProgressLogger l, TestExeState s, int p) => l.Log(s, p);

        private static Result FromExitCode(int exitCode)
        {
            var msg = ClientDomainMsg.TestExecutionStep4of6;
            return exitCode == 0
                ? Result.Success(msg)
                : Result.Error(msg, ClientDomainMsg.TestExecutionFailed);
        }

        private static string WithAdaptedReportFilePath(AbsoluteDirPath baseDir, string arguments)
        {
            return ReportPathCalculator.Calc(baseDir, arguments);
        }

        /// <summary>
        /// Creates one replay-service proxy for the process id and reuses it for every poll. Each
        /// round checks for cancellation, sleeps, then either notes the trial popup or forwards the
        /// execution state. The status is skipped when the popup is shown or no state is available.
        /// </summary>
        private void WaitForProcessExit(IProcess process, Action<TestExeState> logExeState, Action<string> logMessage)
        {
            var proxy = replayServiceFactory.Create(process.Id);

            while (!process.HasExited)
            {
                if (IsCanceled) return;
                Thread.Sleep(statusPollTimeMs);

                if (IsLicensePopupShown(process))
                {
                    logMessage("User interaction: Trial License Popup.");
                }
                else if (TryGetTestExecutionStatus(proxy, out var state))
                {
                    logExeState(state);
                }
            }
        }

        /// <summary>
        /// Returns true when the process's main window carries the trial-dialog property. A process
        /// that has already exited makes GetProcessById throw ArgumentException, which counts as no
        /// popup. Other failures are logged and also give false.
        /// </summary>
        private bool IsLicensePopupShown(IProcess process)
        {
            bool IsRanorexTrialWindow()
            {
                try
                {
                    var trialDialogProp = GetProp(System.Diagnostics.Process.GetProcessById(process.Id).MainWindowHandle, TrialDialogPropName);

                    return !trialDialogProp.Equals(IntPtr.Zero);
                }
                catch (ArgumentException)
                {
                    // Process may be already terminated.
                    return false;
                }
                catch (Exception e)
                {
                    RanorexLog.BackgroundTasks.Failed(e, e.Message);
                    return false;
                }
            }

            try
            {
                if (IsRanorexTrialWindow())
                {
                    return true;
                }
            }
            catch
            {
                RanorexLog.BackgroundTasks.TraceOperation(ClientDomainMsg.FailedToGetWindowTitle);
            }

            return false;
        }

        /// <summary>
        /// Returns true only for a non-empty state string. An empty string gives false with a blank
        /// state, and any exception from the proxy or the JSON parsing gives false with null, so
        /// callers use the out value only on true.
        /// </summary>
        private bool TryGetTestExecutionStatus(IReplayService proxy, out TestExeState testExeState)
        {
            try
            {
                var currentState = proxy.GetCurrentExeState();
                testExeState = !string.IsNullOrEmpty(currentState)
                    ? JsonConvert.DeserializeObject<TestExeState>(currentState)
                    : new TestExeState();

                return !string.IsNullOrEmpty(currentState);
            }
            catch
            {
            }
            testExeState = null;
            return false;
        }

        /// <summary>
        /// Sets the token first so ExecuteStep stops polling and returns a cancel result. It then
        /// asks the replay service to stop the test, and kills the process if that proxy call
        /// throws.
        /// </summary>
        public void Cancel()
        {
            cancelTokenSource.Cancel();

            currentProcess.Map(p =>
            {
                try
                {
                    var proxy = replayServiceFactory.Create(p.Id);
                    proxy.Stop();
                }
                catch (Exception e)
                {
                    var msg = ClientDomainMsg.FailedToStopTestViaProxy;
                    RanorexLog.BackgroundTasks.Failed(e, msg);
                    KillTestProcess();
                }
            });
        }

        /// <summary>
        /// Win32 GetProp returns the handle stored under the named property of a window, or zero
        /// when none is set.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern IntPtr GetProp(IntPtr hWnd, string lpString);

        /// <summary>
        /// Pauses replay through a fresh proxy and returns the state read right after. On any
        /// failure the test process is killed and the lambda yields null.
        /// </summary>
        public Opt<TestExeState> Pause()
        {
            return currentProcess.Map(p =>
            {
                try
                {
                    var proxy = replayServiceFactory.Create(p.Id);
                    proxy.Pause();
                    var exeState = proxy.GetCurrentExeState();
                    return DeserializeExeState(exeState);
                }
                catch (Exception x)
                {
                    var msg = ClientDomainMsg.FailedToPauseTestViaProxy;
                    RanorexLog.BackgroundTasks.Failed(x, msg);
                    KillTestProcess();
                    return null;
                }
            });
        }

        /// <summary>
        /// Mirrors Pause: it resumes, reads the state, and kills the process if a proxy call fails.
        /// </summary>
        public Opt<TestExeState> Resume()
        {
            return currentProcess.Map(p =>
            {
                try
                {
                    var proxy = replayServiceFactory.Create(p.Id);
                    proxy.Resume();
                    var exeState = proxy.GetCurrentExeState();
                    return DeserializeExeState(exeState);
                }
                catch (Exception x)
                {
                    var msg = ClientDomainMsg.FailedToResumeTestViaProxy;
                    RanorexLog.BackgroundTasks.Failed(x, msg);
                    KillTestProcess();
                    return null;
                }
            });
        }

        private void KillTestProcess()
        {
            currentProcess.Map(TryKillProcess);

        }

        /// <summary>
        /// Kills the process only if it hasn't exited; any exception from the check or the kill is
        /// logged and not rethrown.
        /// </summary>
        private void TryKillProcess(IProcess p)
        {
            try
            {
                if (p.HasExited == false)
                {
                    process.KillProcess(p);
                }
            }
            catch (Exception e)
            {
                var msg = ClientDomainMsg.FailedToKillTestProcess;
                RanorexLog.BackgroundTasks.Failed(e, msg);
            }
        }

        /// <summary>
        /// Used both before launch and after the wait, so a cancel gives the same result whether or
        /// not a process ran.
        /// </summary>
        private TestExecutionStepResult CreateCancelResult(StepExecutionInformation config)
        {
            logger.Info("Execution canceled by user.");
            return new TestExecutionStepResult(Result.CancelResultWhenJobWasExecuting(), config);
        }

        /// <summary>
        /// Reads the state without changing it, but like Pause and Resume it kills the test process
        /// when the proxy call fails.
        /// </summary>
        public Opt<TestExeState> GetStatus()
        {
            return currentProcess.Map(p =>
            {
                try
                {
                    var proxy = replayServiceFactory.Create(p.Id);
                    var strExecState = proxy.GetCurrentExeState();
                    return DeserializeExeState(strExecState);
                }
                catch (Exception x)
                {
                    var msg = ClientDomainMsg.FailedToResumeTestViaProxy;
                    RanorexLog.BackgroundTasks.Failed(x, msg);
                    KillTestProcess();
                    return null;
                }
            });
        }

        /// <summary>
        /// Null or empty JSON gives null instead of a parse attempt.
        /// </summary>
        private static TestExeState DeserializeExeState(string stateJson)
            => !string.IsNullOrEmpty(stateJson)
                ? JsonConvert.DeserializeObject<TestExeState>(stateJson)
                    : null;
    }
}
