/*
 * Combines several connectivity checkers into one answer: true as soon as any checker reports
 * true, false only once all have finished without a true result. The name-based constructor makes
 * one single-ping checker per address; both constructors require a non-null, non-empty sequence.
 * The combined checker owns its checkers and disposes each of them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Network
{
    public sealed class MultiPingInternetConnectionChecker : IInternetConnectionChecker
    {
        private readonly List<IInternetConnectionChecker> checkers;

        public MultiPingInternetConnectionChecker(IEnumerable<Name> probingAddresses) : this(
            probingAddresses
                .CheckNotNull("probingAddresses")
                .CheckNotEmpty("probingAddresses")
                .Select(a => new SinglePingInternetConnectionChecker(a)))
        {
        }

        public MultiPingInternetConnectionChecker(IEnumerable<IInternetConnectionChecker> checkers)
        {
            checkers.CheckNotNull("checkers").CheckNotEmpty("checkers");
            // Copying enumerates the sequence once, so a lazy Select creates each checker exactly
            // once.
            this.checkers = new List<IInternetConnectionChecker>(checkers);
        }

        public void Dispose()
        {
            foreach (var checker in checkers)
                checker.Dispose();
        }

        public Task<bool> HasInternetConnectionAsync()
        {
            var tcs = new TaskCompletionSource<bool>();
            var allTasks = new HashSet<Task<bool>>();

            foreach (var checker in checkers) {
                var pingTask = checker.HasInternetConnectionAsync();
                allTasks.Add(pingTask);
                // Only a completed true result is reported; TrySetResult lets the first one win
                // and ignores later ones.
                pingTask.ContinueWith(pingDone => {
                    if (!pingDone.IsCanceled && pingDone.Exception == null && pingDone.Result)
                        tcs.TrySetResult(true);
                });
            }

            // A probe that faulted or was cancelled counts as having no true result, so the
            // combined task completes once every probe has finished.
            Task
                .WhenAll(allTasks)
                .ContinueWith(_ => tcs.TrySetResult(allTasks.Any(t => t.Status == TaskStatus.RanToCompletion && t.Result)));

            // The task may complete before other probes finish; those keep running.
            return tcs.Task;
        }
    }
}
