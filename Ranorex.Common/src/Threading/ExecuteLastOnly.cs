using System;
using System.Threading;
using System.Threading.Tasks;
using Ranorex.Common.Extensions;

namespace Ranorex.Common.Threading
{
    /// <summary>
    /// A timer delays an action until the delay is passed by calling <see cref="Execute"/> again.
    /// </summary>
    public sealed class ExecuteLastOnly : IDisposable
    {
        private readonly TimeSpan delay;
        /// <summary>
        /// Replaced on every Execute call, so only the newest scheduled action can still run.
        /// </summary>
        private CancellationTokenSource cancel;

        /// <summary>
        /// Creates a new instance with the given delay that needs to be passed before a execute call
        /// is ignored.
        /// </summary>
        public ExecuteLastOnly(TimeSpan delay)
        {
            this.delay = delay;
            cancel = new CancellationTokenSource();
        }

        /// <summary>
        /// Executes the given action with the configured delay. Each call resets the delay so
        /// that only the last call to execute is executed after the configured delay time.
        /// Errors are ignored.
        /// </summary>
        public void Execute(Action a)
        {
            // Cancelling the previous source stops its pending delay. Because the continuation is
            // also tied to that token, the older action never runs.
            cancel.Cancel();
            cancel.Dispose();
            cancel = new CancellationTokenSource();
            // The action runs on the thread pool after the delay. Any exception it throws stays in
            // the unobserved continuation task.
            Task.Delay(delay, cancel.Token).ContinueWith(_ => a(), cancel.Token);
        }

        ///<summary>Releases the current cancellation source.</summary>
        public void Dispose()
        {
            cancel.Dispose();
        }
    }
}
