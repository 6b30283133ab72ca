/*
 * Keeps a process-wide list of disposable resources and disposes them all on request, while
 * dropping any resource that disposes itself earlier. The list and the performingCleanup flag are
 * static, so all CleanupManager instances share them, and every access goes through a lock on the
 * list.
 */
namespace Ranorex.Plugin.Mobile.Utils
{
    using System;
    using System.Collections.Generic;
    using NLog;
    using Ranorex.Libs;

    internal class CleanupManager : ICleanupManager
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();
        private static readonly List<INotifyDisposable> toCleanup = new List<INotifyDisposable>();

        private static bool performingCleanup = false;

        /// <summary>
        ///     Cleanup any marked resources.
        /// </summary>
        public void Cleanup()
        {
            logger.Debug("Will cleanup resources");
            // Each resource is unsubscribed before Dispose so its own Disposed event does not
            // reach HandleDispose; a failing Dispose is logged as a warning and the loop
            // continues. The flag keeps the list from changing while the foreach runs, which would
            // make the enumeration throw, and the list is emptied only after every entry was
            // tried.
            lock (toCleanup)
            {
                performingCleanup = true;
                logger.Debug($"Will cleanup '{toCleanup.Count}' resources");
                foreach (INotifyDisposable disposable in toCleanup)
                {
                    disposable.Disposed -= HandleDispose;
                    try
                    {
                        logger.Debug("Cleaning up " + disposable);
                        disposable.Dispose();
                    }
                    catch (Exception ex)
                    {
                        logger.Warn("Failed to cleanup some resource: " + ex);
                    }
                }

                toCleanup.Clear();
                performingCleanup = false;
            }
        }

        /// <summary>
        ///     Register a disposable resource for lifetime management.
        /// </summary>
        /// <param name="disposable">The disposable.</param>
        public void RegisterForCleanup(INotifyDisposable disposable)
        {
            if (disposable == null)
            {
                throw new ArgumentNullException(nameof(disposable));
            }
            logger.Debug(() => $"Instance of type '{disposable.GetType()}' registered for cleanup.");
            lock (toCleanup)
            {
                // Registering the same instance twice adds two entries and two handlers, so
                // Cleanup disposes it twice.
                disposable.Disposed += HandleDispose;
                toCleanup.Add(disposable);
            }
        }

        /// <summary>
        /// Runs when a registered resource disposes itself. Outside Cleanup it unsubscribes and
        /// removes the entry. During Cleanup on the same thread, the lock is re-entered and the
        /// flag leaves the list untouched. A call from another thread waits for the lock until
        /// Cleanup has cleared the list.
        /// </summary>
        private static void HandleDispose(object sender, EventArgs e)
        {
            logger.Debug($"Instance of type '{sender.GetType()}' cleaned up itself, will be removed from {nameof(CleanupManager)}.");
            lock (toCleanup)
            {
                // make sure that the item remains as is if disposing is done withing our cleanup method
                if (!performingCleanup)
                {
                    (sender as INotifyDisposable).Disposed -= HandleDispose;
                    toCleanup.Remove(sender as INotifyDisposable);
                }
            }
        }
    }
}
