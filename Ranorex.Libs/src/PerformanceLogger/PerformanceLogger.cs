/*
 * Keeps one performance logger per thread, created lazily on first access and added to a
 * process-wide list so that reports can cover every thread. Each logger wraps a collector
 * hierarchy named after its thread, and most interface members pass straight through to it. The
 * scopes it hands out are wrapped, so disposing one measures the elapsed Stopwatch time, stores
 * that as the scope's update and can trace it. When any thread's hierarchy pops its last
 * collector, all loggers are locked and checked. If every logger is back at its root, the static
 * AllCollectorsPopped event fires.
 */
using System;
using System.Threading;

namespace Ranorex.Libs.PerformanceLogger
{
    internal sealed class PerformanceLogger : IPerformanceLogger
    {
        // We track all performance logger instances so that we can aggregate and report
        // performance logs across all threads in the host app (distinguishing different threads).
        // The following members guard the global list.

        // Lock around all reads/writes of the subsequent members.
        private static readonly object syncRoot;

        // List of all loggers that have been instantiated in the host app.
        private static readonly System.Collections.Generic.List<PerformanceLogger> allLoggers;

        // Fixed configuration for all logger instances.
        private static readonly PerformanceLoggerConfiguration configuration;

        // Handle report outputs.
        private static readonly PerformanceReporter reporter;

        
        // The following members are bound to the thread they run on.

        // Performance instance.
        [ThreadStatic]
        private static PerformanceLogger threadLogger;


        // Encapsulate collector hierarchy queue & state.
        private readonly CollectorHierarchy<PerformanceData> hierarchy;


        /// <summary>
        /// The reporter is built with the configuration here, and its constructor subscribes to
        /// AllCollectorsPopped and starts its watcher thread, so the first use of this type also
        /// sets up reporting.
        /// </summary>
        static PerformanceLogger()
        {
            syncRoot = new object();
            allLoggers = new System.Collections.Generic.List<PerformanceLogger>();
            configuration = PerformanceLoggerConfiguration.Active;
            reporter = new PerformanceReporter(configuration);
        }

        /// <summary>
        /// Only Instance calls this, so it runs on the thread that will own the logger. The
        /// hierarchy is named like "Thread [7] Worker", or just "Thread [7]" for an unnamed thread.
        /// </summary>
        private PerformanceLogger()
        {
            var threadId = Thread.CurrentThread.ManagedThreadId;
            var threadName = Thread.CurrentThread.Name;
            hierarchy = new CollectorHierarchy<PerformanceData>(configuration, "Thread [" + threadId + "]" + (string.IsNullOrEmpty(threadName) ? string.Empty : " " + threadName));
            // This static handler is shared by every thread's hierarchy, so a pop on any thread
            // feeds the single process-wide idle check.
            Hierarchy.LastCollectorPopped += OnHierarchyLastCollectorPopped;

            // Other threads read the list at the same time, so adding goes under the global lock;
            // nothing shown here removes loggers from it.
            lock (syncRoot)
            {
                allLoggers.Add(this);
            }
        }

        public static event EventHandler AllCollectorsPopped;

        /// <summary>
        /// Handlers added through the interface go straight to the hierarchy's event, next to the
        /// static handler that the constructor added.
        /// </summary>
        event EventHandler<CollectorEventArgs<PerformanceData>> ICollectorHierarchy<PerformanceData>.LastCollectorPopped
        {
            add { Hierarchy.LastCollectorPopped += value; }
            remove { Hierarchy.LastCollectorPopped -= value; }
        }

        public object SyncRoot { get { return Hierarchy.SyncRoot; } }

        public ICollectorConfiguration Configuration { get { return configuration; } }

        public bool HasData { get { return Hierarchy.HasData; } }

        public ICollector<PerformanceData> Root { get { return Hierarchy.Root; } }

        public ICollector<PerformanceData> Current { get { return Hierarchy.Current; } }

        /// <summary>Logger for performance data of the current thread.</summary>
        /// <remarks>The logger is bound to the thread and cannot be moved to or shared with other threads.</remarks>
        internal static IPerformanceLogger Instance
        {
            get
            {
                // threadLogger is ThreadStatic, so each thread sees its own null on first access
                // and gets a separate logger; only the owning thread touches this field, so no
                // lock is taken.
                if (threadLogger == null)
                {
                    threadLogger = new PerformanceLogger();
                }
                return threadLogger;
            }
        }

        internal static IPerformanceLogger[] AllInstances
        {
            get
            {
                PerformanceLogger[] loggers;
                // The copy is taken under the lock, so callers iterate a snapshot while other
                // threads keep registering loggers.
                lock (syncRoot)
                {
                    loggers = allLoggers.ToArray();
                }
                return loggers;
            }
        }

        internal static PerformanceReporter Reporter { get { return reporter; } }

        private ICollectorHierarchy<PerformanceData> Hierarchy { get { return hierarchy; } }

        public ICollectorScope<PerformanceData, TUpdate> GetChildScope<TUpdate>(int verbosity, string name, System.Func<ICollectorHierarchy<PerformanceData>, object> getBucket)
            where TUpdate : ICanAddTo<PerformanceData>
        {
            // The CollectorScope wrapper produces PerformanceDataUpdate itself, and the cast back
            // to TUpdate below only works because of this check.
            if (typeof(TUpdate) != typeof(PerformanceDataUpdate))
            {
                throw new System.NotSupportedException("Only TUpdate == PerformanceDataUpdate is supported.");
            }
            // If the hierarchy gives no scope of the expected type, the caller gets null and no
            // timing starts.
            var childScope = Hierarchy.GetChildScope<TUpdate>(verbosity, name, getBucket) as ICollectorScope<PerformanceData, PerformanceDataUpdate>;
            return childScope == null ? null : new CollectorScope(childScope, configuration) as ICollectorScope<PerformanceData, TUpdate>;
        }

        public ICollectorScope<PerformanceData, TUpdate> GetNewChildScopeOrSame<TUpdate>(int verbosity, string name, System.Func<ICollectorHierarchy<PerformanceData>, object> getBucket)
            where TUpdate : ICanAddTo<PerformanceData>
        {
            if (typeof(TUpdate) != typeof(PerformanceDataUpdate))
            {
                throw new System.NotSupportedException("Only TUpdate == PerformanceDataUpdate is supported.");
            }
            // Same as GetChildScope, except that it uses the hierarchy's new-or-same variant.
            var newScope = Hierarchy.GetNewChildScopeOrSame<TUpdate>(verbosity, name, getBucket) as ICollectorScope<PerformanceData, PerformanceDataUpdate>;
            return newScope == null ? null : new CollectorScope(newScope, configuration) as ICollectorScope<PerformanceData, TUpdate>;
        }

        public System.Collections.Generic.IEnumerable<UpdateEntry> GetUpdates()
        {
            return Hierarchy.GetUpdates();
        }

        public void ResetCollectors()
        {
            Hierarchy.ResetCollectors();
        }

        [Obsolete("Prefer ICollectorScope: `using (instance.GetNewScope(verbosity, name, bucket) { ... }`.")]
        public ICollector<PerformanceData> PushCollector(string name, object bucket)
        {
            return Hierarchy.PushCollector(name, bucket);
        }

        [Obsolete("Prefer ICollectorScope: `using (instance.GetNewScope(verbosity, name, bucket) { ... }`.")]
        public void PopCollector()
        {
            Hierarchy.PopCollector();
        }

        private static void OnHierarchyLastCollectorPopped(object sender, CollectorEventArgs<PerformanceData> e)
        {
            // Copying the delegate first makes the null check and the later call use the same
            // handler list; with no subscribers, the locking below is skipped.
            var eh = AllCollectorsPopped;
            if (eh != null)
            {
                var loggers = PerformanceLogger.AllInstances;
                bool allLoggersIdle;
                try
                {
                    // Lock all loggers to make sure we have a consistent state.
                    foreach (var l in loggers)
                    {
                        // Locks are taken in the order of the AllInstances snapshot, which is the
                        // same order WriteReport uses.
                        Monitor.Enter(l.SyncRoot);
                    }
                    // Check if all have their collector pushed back to the root.
                    allLoggersIdle = Array.TrueForAll(loggers, x => x.Current == x.Root);
                }
                finally
                {
                    // Make sure to release all locks.
                    foreach (var l in loggers)
                    {
                        // This releases the locks taken above, even when the idle check throws.
                        Monitor.Exit(l.SyncRoot);
                    }
                }

                // Raise event outside locks.
                if (allLoggersIdle)
                { 
                    // The event is static, so the type object is passed as the sender.
                    eh(typeof(PerformanceLogger), EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Wraps a hierarchy scope and times it from construction to disposal. Update is always
        /// derived from the elapsed time and can't be set by callers.
        /// </summary>
        private sealed class CollectorScope : ICollectorScope<PerformanceData, PerformanceDataUpdate>
        {
            private readonly ICollectorScope<PerformanceData, PerformanceDataUpdate> scope;
            private readonly PerformanceLoggerConfiguration config;
            /// <summary>
            /// A raw Stopwatch timestamp in ticks, taken when the wrapper is created; it is not in
            /// seconds.
            /// </summary>
            private readonly long start;

            internal CollectorScope(ICollectorScope<PerformanceData, PerformanceDataUpdate> scope, PerformanceLoggerConfiguration config)
            {
                this.scope = scope;
                this.config = config;
                this.start = System.Diagnostics.Stopwatch.GetTimestamp();
            }

            int ICollectorScope<PerformanceData, PerformanceDataUpdate>.Verbosity { get { return scope.Verbosity; } }

            ICollector<PerformanceData> ICollectorScope<PerformanceData, PerformanceDataUpdate>.Collector { get { return scope.Collector; } }

            object ICollectorScope<PerformanceData, PerformanceDataUpdate>.Label
            {
                get { return scope.Label; }
                set { scope.Label = value; }
            }

            PerformanceDataUpdate ICollectorScope<PerformanceData, PerformanceDataUpdate>.Update
            {
                get
                {
                    // Each read takes a fresh end timestamp, so two reads of Update give two
                    // different durations.
                    var elapsed = GetElapsedSeconds();
                    return new PerformanceDataUpdate(elapsed.Key, start, elapsed.Value);
                }
                set
                {
                    throw new InvalidOperationException("Must not explicitly update performance data.");
                }
            }
            void IDisposable.Dispose()
            {
                // Update is read once here, so the inner scope and the trace line both see the
                // same duration.
                var update = ((ICollectorScope<PerformanceData, PerformanceDataUpdate>)this).Update;
                scope.Update = update;
                scope.Dispose();
                // This only runs when tracing on scope exit is configured; even then the reporter
                // writes nothing unless a trace writer exists.
                if (config.TraceTriggers == PerformanceLoggerTraceTriggers.ScopeExit)
                {
                    reporter.TraceUpdate(scope.Collector, update.ElapsedSeconds);
                }
            }

            private System.Collections.Generic.KeyValuePair<double, long> GetElapsedSeconds()
            {
                var end = System.Diagnostics.Stopwatch.GetTimestamp();
                // The tick difference is clamped at zero and divided by Stopwatch.Frequency. For
                // example, 5,000,000 ticks at 10,000,000 per second gives 0.5 s. The pair holds
                // the seconds as its key and the end timestamp as its value.
                var elapsed = Math.Max((double)(end - start), 0d) / System.Diagnostics.Stopwatch.Frequency;
                return new System.Collections.Generic.KeyValuePair<double, long>(elapsed, end);
            }
        }
    }
}
