/*
 * Applies a task's result only if no newer task was enqueued before it finished. Each Enqueue
 * records its task as the latest under a lock and attaches a continuation. When a task completes,
 * TryApply checks under the same lock that it is still the latest, then runs the apply callback
 * and clears the slot. The result of a superseded task is dropped silently.
 */
using System;
using System.Threading.Tasks;

namespace Ranorex.Common.Threading
{
    /// <summary>
    /// Implements a execution wrapper so that only the last valid task result is applied.
    /// </summary>
    public sealed class ApplyLastResultOnly
    {
        private readonly Locked<Task> last = new Locked<Task>();

        /// <summary>
        /// Adds a operation and apply action.
        /// </summary>
        public void Enqueue<T, TUser>(
            Task<T> operation,
            Action<Task<T>, TUser> apply,
            TUser userObject
        )
        {
            using (var accessToken = last.Access())
            {
                accessToken.Value = operation;
                operation.ContinueWith(t => TryApply(operation, t, apply, userObject));
            }
        }

        /// <summary>
        /// Adds a operation and apply action.
        /// </summary>
        public void Enqueue<T>(
            Task<T> operation,
            Action<Task<T>> applyResult
        )
        {
            using (var accessToken = last.Access())
            {
                accessToken.Value = operation;
                operation.ContinueWith(t => TryApply(operation, t, applyResult));
            }
        }

        private void TryApply<T>(
            Task originalTask,
            Task<T> t,
            Action<Task<T>> applyResult
        )
        {
            using (var accessToken = last.Access())
            {
                if (ReferenceEquals(originalTask, accessToken.Value))
                {
                    // The callback runs while the lock is held, so a concurrent Enqueue waits
                    // until it returns. A faulted or cancelled task reaches the callback as t and
                    // is not thrown here.
                    applyResult(t);
                    // With the slot cleared, no further completion can apply until the next
                    // Enqueue.
                    accessToken.Value = null;
                }
            }
        }

        private void TryApply<T, TUser>(
            Task originalTask,
            Task<T> t,
            Action<Task<T>, TUser> applyResult,
            TUser userObject
        )
        {
            using (var accessToken = last.Access())
            {
                if (ReferenceEquals(originalTask, accessToken.Value))
                {
                    applyResult(t, userObject);
                    accessToken.Value = null;
                }
            }
        }
    }
}
