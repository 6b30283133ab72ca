/*
 * Wraps an IDisposable so that disposing the wrapper disposes the inner object and then raises
 * Disposed once; repeated Dispose calls do nothing.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace Ranorex.Libs
{
    internal sealed class NotifyDisposable : INotifyDisposable
    {
        private readonly IDisposable disposable;

        public NotifyDisposable(IDisposable disposable)
        {
            if (disposable == null)
            {
                throw new ArgumentNullException("disposable");
            }

            this.disposable = disposable;
        }

        private bool IsDisposed
        {
            [SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
            get;
            set;
        }

        public event EventHandler<EventArgs> Disposed;

        public void Dispose()
        {
            if (this.IsDisposed) return;

            this.disposable.Dispose();

            if (this.Disposed != null)
                this.Disposed(this, EventArgs.Empty);
            // Dropping the handlers releases references to subscribers. If the inner Dispose
            // throws, IsDisposed stays false and a later call tries again.
            this.Disposed = null;

            this.IsDisposed = true;
        }
    }
}
