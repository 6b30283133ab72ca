using System;

namespace Ranorex.Controls.Infrastructure
{
    /// <summary>
    /// Unwires the event handlers of its target until it is disposed, so that updates made meanwhile raise nothing.
    /// </summary>
    internal sealed class UnregisterTemporary : IDisposable
    {
        private readonly IHandelsEvents target;

        public UnregisterTemporary(IHandelsEvents target)
        {
            this.target = target;
            target.UnregisterEvents();
        }

        public void Dispose()
        {
            target.RegisterEvents();
        }
    }
}
