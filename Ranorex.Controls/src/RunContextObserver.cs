/*
 * Pushes a RunContextInformation, built from the remote plug-in service's current root and the
 * IDE's debugger setting, to each subscriber: once when it subscribes and again whenever either
 * source reports a change. The constructor hooks both sources. Dispose unhooks them and drops all
 * subscribers, and a second Dispose does nothing.
 */
using System;
using System.Collections.Generic;
using Ranorex.Core;
using Ranorex.Core.Remote.Service;

namespace Ranorex.Controls
{
    /// <summary>
    /// Tells its subscribers the run context (active endpoint, debugger) now and whenever the
    /// active root or the IDE's debugger setting changes.
    /// </summary>
    public sealed class RunContextObserver : IDisposable
    {
        private readonly List<Action<RunContextInformation>> subscribers = new List<Action<RunContextInformation>>();
        private bool disposed;

        public RunContextObserver()
        {
            RemotePluginService.Instance.ActiveRootChanged.Subscribe(OnContextChanged);
            BaseServices.Ide.RunWithDebuggerChanged += OnContextChanged;
        }

        /// <summary>
        /// Built anew on each read, so every notification carries the values of that moment.
        /// </summary>
        private RunContextInformation Current =>
            new RunContextInformation(RemotePluginService.Instance.IsCurrentRootARemote, BaseServices.Ide.RunWithDebugger);

        public void Subscribe(Action<RunContextInformation> subscriber)
        {
            subscribers.Add(subscriber);
            // A new subscriber gets the current context at once instead of waiting for the next
            // change.
            subscriber(Current);
        }

        public void Dispose()
        {
            if (disposed)
                return;
            disposed = true;
            RemotePluginService.Instance.ActiveRootChanged.Unsubscribe(OnContextChanged);
            BaseServices.Ide.RunWithDebuggerChanged -= OnContextChanged;
            subscribers.Clear();
        }

        private void OnContextChanged(object sender, EventArgs e)
        {
            var context = Current;
            // Iterating over a copy lets a subscriber subscribe, or dispose the observer, from
            // inside its callback without breaking the loop.
            foreach (var subscriber in subscribers.ToArray())
            {
                subscriber(context);
            }
        }
    }
}
