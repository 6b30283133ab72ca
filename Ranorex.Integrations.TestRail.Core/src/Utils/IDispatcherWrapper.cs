/*
 * Lets callers queue actions on a WPF dispatcher and await them, optionally with a priority.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Threading;

namespace Ranorex.Integrations.TestRail.Core.Utils
{
    internal interface IDispatcherWrapper
    {
        Task InvokeAsync(Action callback);

        Task InvokeAsync(Action callback, DispatcherPriority dispatcherPriority);
    }
}
