/*
 * Collects disposables while it is the current scope. Dispose disposes them newest first and then
 * calls the callback given at construction.
 */
namespace Ranorex.Libs.LightInject
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Disposes the disposable instances tracked while it was the current scope.
    /// </summary>
    internal class Scope : IDisposable
    {
        private readonly List<IDisposable> disposables = new List<IDisposable>();
        private readonly Action<Scope> ended;

        internal Scope(Action<Scope> ended)
        {
            this.ended = ended;
        }

        public void TrackInstance(IDisposable disposable)
        {
            lock (disposables)
                disposables.Add(disposable);
        }

        public void Dispose()
        {
            IDisposable[] tracked;
            lock (disposables)
            {
                // The list is copied and cleared under the lock so disposal runs outside the lock,
                // and a second Dispose finds nothing left to dispose.
                tracked = disposables.ToArray();
                disposables.Clear();
            }
            // Running in reverse order disposes instances created later, which may depend on
            // earlier ones, before the instances they were built from.
            for (var i = tracked.Length - 1; i >= 0; i--)
                tracked[i].Dispose();
            ended?.Invoke(this);
        }
    }
}
