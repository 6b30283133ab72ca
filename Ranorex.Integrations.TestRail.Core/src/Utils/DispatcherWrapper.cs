/*
 * Queues callbacks onto the dispatcher of the current WPF Application and returns a task that
 * completes once the callback has run on that dispatcher's thread; one overload also sets the
 * priority. Without a current Application the lookup throws InvalidOperationException
 * synchronously instead of returning a faulted task.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Threading;
using Ranorex.Integrations.TestRail.Core.Utils;

namespace Ranorex.Integrations.TestRail.Core.Utils
{
    internal sealed class DispatcherWrapper : IDispatcherWrapper
    {

        public Task InvokeAsync(Action callback)
        {
            return GetDispatcher().InvokeAsync(callback).Task;
        }

        public Task InvokeAsync(Action callback, DispatcherPriority dispatcherPriority)
        {
            return GetDispatcher().InvokeAsync(callback, dispatcherPriority).Task;
        }

        private Dispatcher GetDispatcher()
        {
            if (System.Windows.Application.Current == null)
            {
                throw new System.InvalidOperationException("Application.Current is null!");
            }

            return System.Windows.Application.Current.Dispatcher;
        }
    }
}
