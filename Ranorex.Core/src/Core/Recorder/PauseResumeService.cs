/*
 * Lets a running thread stop at a safe point when another thread asks it to pause. RequestPause
 * only marks the state as Pausing. The thread that is executing then calls EnterPauseSection,
 * which blocks until RequestResume signals the handle. Each status change is reported to the
 * monitor.
 */
using System;
using System.Threading;
using Ranorex.Core.Monitoring;

namespace Ranorex.Core.Recorder
{
    internal sealed class PauseResumeService : IPauseResumeService, IDisposable
    {
        private readonly EventWaitHandle waitHandle;
        private readonly ITestSuiteMonitorSink monitor;

        public PauseStatus Status { get; private set; }
        public PauseResumeService(ITestSuiteMonitorSink testSuiteMonitor)
        {
            Status = PauseStatus.NotPaused;
            // An auto-reset handle lets each Set release one WaitOne and then reset itself. A Set
            // with no thread waiting stays pending, so the next wait returns at once.
            waitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
            monitor = testSuiteMonitor;
        }

        public void RequestPause()
        {
            Status = PauseStatus.Pausing;
            monitor.ExecutionStatusChanged(Status);
        }

        public TimeSpan EnterPauseSection()
        {
            // Without a pending RequestPause, this returns zero and does not block.
            if (Status == PauseStatus.Pausing)
            {
                var start = BaseServices.Time.UtcNow;
                Status = PauseStatus.Paused;
                monitor.ExecutionStatusChanged(Status);

                waitHandle.WaitOne();

                var end = BaseServices.Time.UtcNow;
                Status = PauseStatus.NotPaused;
                monitor.ExecutionStatusChanged(Status);

                // Time spent paused, for example 3 s if resumed three seconds later.
                return end - start;
            }

            return TimeSpan.Zero;
        }

        public void RequestResume()
        {
            waitHandle.Set();
        }

        public void Dispose()
        {
            waitHandle?.Dispose();
        }
    }
}
