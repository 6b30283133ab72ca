/*
 * Lazily builds one shared event aggregator on the first read of Instance.
 */
namespace Ranorex.Common.Prism
{
    /// <summary>
    /// Global instance event aggregator
    /// </summary>
    public sealed class GlobalEventAggregator : EventAggregator
    {
        private static volatile IEventAggregator instance;
        private static readonly object syncRoot = new object();

        private GlobalEventAggregator()
        {
        }

        /// <summary>
        /// Singleton instance
        /// </summary>
        public static IEventAggregator Instance
        {
            get
            {
                if (instance == null)
                {
                    lock (syncRoot)
                    {
                        // Rechecked inside the lock so racing first callers build only one; the
                        // base class captures SynchronizationContext.Current during construction,
                        // so the first caller's thread decides where UIThread subscriptions post.
                        if (instance == null)
                            instance = new GlobalEventAggregator();
                    }
                }

                return instance;
            }
        }
    }
}
