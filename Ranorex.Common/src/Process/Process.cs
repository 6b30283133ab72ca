/*
 * Wraps a System.Diagnostics.Process behind IProcess and passes its members straight through. It
 * also adds a cancellable wait that polls every 100 ms until the process exits or the token is
 * cancelled.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Process
{
    [ExcludeFromCodeCoverage]
    internal sealed class Process : IProcess, IDisposable
    {
        private static readonly TimeSpan waitTime = TimeSpan.FromMilliseconds(100);
        private readonly System.Diagnostics.Process p;

        public Process(System.Diagnostics.Process process)
        {
            process.CheckNotNull(nameof(process));
            p = process;
        }

        public int Id => p.Id;

        public int ExitCode => p.ExitCode;

        public bool HasExited => p.HasExited;

        public void WaitForExit()
        {
            p.WaitForExit();
        }

        public void WaitForExit(CancellationToken cancel)
        {
            // Cancellation ends the wait without throwing, so callers must check HasExited to tell
            // an exit from a cancel.
            while (!cancel.IsCancellationRequested && !p.HasExited)
                Thread.Sleep(waitTime);
        }

        public void Dispose()
        {
            p.Dispose();
        }
    }
}
