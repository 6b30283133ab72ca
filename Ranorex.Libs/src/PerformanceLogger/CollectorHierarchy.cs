/*
 * Builds a tree of named, bucketed collectors that accumulate TValue measurements, and tracks the
 * open branch with a stack whose bottom is the root. A scope from GetChildScope pushes a child of
 * the current collector when created; when disposed, it folds its Update into that collector
 * through AddTo and pops it. GetNewChildScopeOrSame instead re-enters the current collector when
 * name and bucket match, counting depth in RecursionLevel. Scopes must be disposed in reverse
 * order of creation. Configuration decides whether scopes exist at all (Verbosity) and whether
 * each update is also kept in a list (StoreUpdates).
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Ranorex.Libs.PerformanceLogger
{
    internal sealed class CollectorHierarchy<TValue> : ICollectorHierarchy<TValue>
    {
        /// <summary>
        /// One node of the tree: it keeps its own running total, a total per label, and children
        /// keyed by the pair of name and bucket, so scopes with the same name but different buckets
        /// get separate nodes.
        /// </summary>
        private sealed class Collector : ICollector<TValue>, ICollectorLabel
        {
            private readonly string name;
            private readonly object bucket;
            private readonly int level;
            private readonly Dictionary<KeyValuePair<string, object>, Collector> children;
            private readonly Dictionary<object, TValue> labeledData;

            private TValue data;
            /// <summary>
            /// Counts how many re-entrant scopes currently share this collector; zero means only
            /// the scope that pushed it is open.
            /// </summary>
            private int recursionLevel;

            internal Collector(string name, object bucket, int level, int recursionLevel)
            {
                this.name = name;
                this.bucket = bucket;
                this.level = level;
                this.children = new Dictionary<KeyValuePair<string, object>, Collector>();
                this.labeledData = new Dictionary<object, TValue>();
                this.data = default(TValue);
                this.recursionLevel = recursionLevel;
            }

            object ICollectorLabel.Bucket
            {
                get { return this.bucket; }
            }

            string ICollectorLabel.Name
            {
                get { return this.name; }
            }

            int ICollectorLabel.Level
            {
                get { return this.level; }
            }

            int ICollector<TValue>.RecursionLevel
            {
                get { return this.recursionLevel; }
            }

            internal int RecursionLevel
            {
                get
                {
                    return this.recursionLevel;
                }

                set
                {
                    this.recursionLevel = value;
                }
            }

            /// <summary>
            /// Yields lazily from the live dictionary, so no child may be added while this is being
            /// enumerated, since the dictionary enumerator rejects changes.
            /// </summary>
            IEnumerable<ICollector<TValue>> ICollector<TValue>.Children
            {
                get
                {
                    foreach (Collector collector in this.children.Values)
                    {
                        yield return collector;
                    }
                }
            }

            TValue ICollector<TValue>.Data
            {
                get { return this.data; }
            }

            IEnumerable<KeyValuePair<object, TValue>> ICollector<TValue>.LabeledData
            {
                get
                {
                    foreach (KeyValuePair<object, TValue> data in this.labeledData)
                    {
                        yield return data;
                    }
                }
            }

            /// <summary>
            /// Adds update to the running total and, for a non-null label, to that label's total,
            /// which starts from default(TValue) the first time the label appears. Example with an
            /// update whose AddTo adds 3: data 5 and an unseen label L become data 8 and L's total
            /// 3.
            /// </summary>
            void ICollector<TValue>.UpdateData<TValueUpdate>(TValueUpdate update, object label)
            {
                if (update == null)
                {
                    throw new ArgumentNullException("update");
                }

                this.data = update.AddTo(this.data);

                if (label != null)
                {
                    TValue labeledData;

                    if (!this.labeledData.TryGetValue(label, out labeledData))
                    {
                        labeledData = default(TValue);
                    }

                    this.labeledData[label] = update.AddTo(labeledData);
                }
            }

            public override string ToString()
            {
                return string.Format(
                    CultureInfo.InvariantCulture,
                    "Collector{{name={0},bucket={1},level={2},rec={3},value={4}}}",
                    this.name,
                    this.bucket,
                    this.level,
                    this.recursionLevel,
                    this.data);
            }

            /// <summary>
            /// Get-or-create: the same name and bucket under one parent always return the same
            /// node, so repeated scopes accumulate into it. A new child sits one level below its
            /// parent (a child of the root is level 1) and starts with recursion level 0.
            /// </summary>
            internal Collector AddChild(string name, object bucket)
            {
                Collector child;

                KeyValuePair<string, object> key = new KeyValuePair<string, object>(name, bucket);
                if (!this.children.TryGetValue(key, out child))
                {
                    child = new Collector(name, bucket, this.level + 1, 0);
                    this.children[key] = child;
                }

                return child;
            }

            /// <summary>
            /// Clears the totals, the labels and the whole subtree beneath this node; name, bucket,
            /// level and recursion level stay as they are.
            /// </summary>
            internal void ResetCollector()
            {
                this.data = default(TValue);
                this.labeledData.Clear();
                this.children.Clear();
            }
        }

        /// <summary>
        /// Disposable handle for one open collector. The caller sets Update and optionally Label
        /// before disposing, and the scope records them on Dispose.
        /// </summary>
        private sealed class CollectorScope<TUpdate> : ICollectorScope<TValue, TUpdate> where TUpdate : ICanAddTo<TValue>
        {
            private readonly CollectorHierarchy<TValue> hierarchy;
            private readonly Collector scopedCollector;
            private readonly bool storeUpdate;

            internal CollectorScope(CollectorHierarchy<TValue> hierarchy, string name, object dataBucket, bool storeUpdate)
            {
                this.hierarchy = hierarchy;
                // Pushing here makes the new child the hierarchy's Current until this scope is
                // disposed.
                this.scopedCollector = this.hierarchy.PushCollector(name, dataBucket);
                this.storeUpdate = storeUpdate;
            }

            internal CollectorScope(CollectorHierarchy<TValue> hierarchy, Collector wrappedCollector, bool storeUpdate)
            {
                this.hierarchy = hierarchy;
                this.scopedCollector = wrappedCollector;
                this.storeUpdate = storeUpdate;
                // This constructor re-enters the current collector instead of pushing a child. The
                // raised count tells Dispose not to pop and to record the update under a
                // depth-tagged label.
                wrappedCollector.RecursionLevel += 1;
            }

            private ICollectorScope<TValue, TUpdate> ICollectorScope
            {
                get { return this; }
            }

            int ICollectorScope<TValue, TUpdate>.Verbosity
            {
                // Scopes are created only after IsActive succeeded, which requires Verbosity to
                // have a value, so Value does not throw here.
                get { return this.hierarchy.configuration.Verbosity.Value; }
            }

            ICollector<TValue> ICollectorScope<TValue, TUpdate>.Collector
            {
                get { return this.scopedCollector; }
            }

            TUpdate ICollectorScope<TValue, TUpdate>.Update { get; set; }

            object ICollectorScope<TValue, TUpdate>.Label { get; set; }

            void IDisposable.Dispose()
            {
                // A scope disposed without an Update records nothing but still pops or lowers the
                // recursion count.
                if (this.ICollectorScope.Update != null)
                {
                    object label;
                    // Re-entrant scopes wrap the label in an anonymous object carrying the depth.
                    // Anonymous types compare by their property values, so the same label at the
                    // same depth gives equal keys.
                    if (this.scopedCollector.RecursionLevel != 0)
                    {
                        if (this.ICollectorScope.Label != null)
                        {
                            label = new { Original = this.ICollectorScope.Label, RecursionLevel = this.scopedCollector.RecursionLevel };
                        }
                        else
                        {
                            label = new { RecursionLevel = this.scopedCollector.RecursionLevel };
                        }
                    }
                    else
                    {
                        label = this.ICollectorScope.Label;
                    }

                    // Stored entries are kept at every depth, unlike the totals below.
                    if (this.storeUpdate)
                    {
                        this.hierarchy.StoreUpdate(UpdateEntry.From(this.ICollectorScope.Update, label, this.scopedCollector));
                    }

                    // Only the outermost scope of a collector adds to its totals and labels, so
                    // re-entrant updates reach only the stored list.
                    if (this.scopedCollector.RecursionLevel == 0)
                    {
                        ((ICollector<TValue>)this.scopedCollector).UpdateData(this.ICollectorScope.Update, label);
                    }
                }

                // The update is handled before this step so that the label carries the depth this
                // scope raised. Example: an outer scope pushes A at depth 0 and a nested same-name
                // scope lifts it to 1. Disposing the inner one stores label {RecursionLevel = 1}
                // and returns to 0; disposing the outer one adds to A's totals and pops.
                if (this.scopedCollector.RecursionLevel > 0)
                {
                    this.scopedCollector.RecursionLevel -= 1;
                }
                else
                {
                    ((ICollectorHierarchy<TValue>)this.hierarchy).PopCollector();
                }
            }

            public override string ToString()
            {
                return string.Format(
                    CultureInfo.InvariantCulture,
                    "CollectorScope{{Collector={0}}}",
                    this.scopedCollector);
            }
        }

        private const string RootCollectorName = "(all)";

        /// <summary>
        /// Shared by every hierarchy whose configuration has no Verbosity; in that case IsActive
        /// refuses every scope request.
        /// </summary>
        private static readonly Collector EmptyCollector = new Collector("(deactivated)", null, 0, 0);
        /// <summary>
        /// Guards the stack, hasData and the stored-update list, and is exposed as SyncRoot so
        /// callers can lock the same object while reading the tree.
        /// </summary>
        private readonly object syncRoot;

        private readonly ICollectorConfiguration configuration;
        private readonly Collector root;

        private readonly Stack<Collector> collectors;
        private readonly List<UpdateEntry> storedUpdates;

        /// <summary>
        /// Becomes true on the first push and is not cleared by ResetCollectors.
        /// </summary>
        private bool hasData;

        public CollectorHierarchy(ICollectorConfiguration configuration, object bucket)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            this.syncRoot = new object();

            this.configuration = configuration;
            this.root = this.configuration.Verbosity.HasValue
                      ? new Collector(RootCollectorName, bucket, 0, 0)
                      : EmptyCollector;

            // The root stays at the bottom for the hierarchy's lifetime, because PopCollector
            // refuses to remove the last entry.
            this.collectors = new Stack<Collector>(new[] { this.root });
            // A null list means updates are not stored. Scopes learn this through their
            // storeUpdate flag, and GetUpdates then returns an empty array.
            this.storedUpdates = this.configuration.StoreUpdates
                               ? new List<UpdateEntry>()
                               : null;
        }

        event EventHandler<CollectorEventArgs<TValue>> ICollectorHierarchy<TValue>.LastCollectorPopped
        {
            add
            {
                this.lastCollectorPopped += value;
            }

            remove
            {
                this.lastCollectorPopped -= value;
            }
        }

        object ICollectorHierarchy<TValue>.SyncRoot
        {
            get { return this.syncRoot; }
        }

        ICollectorConfiguration ICollectorHierarchy<TValue>.Configuration
        {
            get { return this.configuration; }
        }

        ICollector<TValue> ICollectorHierarchy<TValue>.Root
        {
            get { return this.root; }
        }

        ICollector<TValue> ICollectorHierarchy<TValue>.Current
        {
            get { return this.Current; }
        }

        bool ICollectorHierarchy<TValue>.HasData
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.hasData;
                }
            }
        }

        private Collector Current
        {
            get
            {
                lock (this.syncRoot)
                {
                    return this.collectors.Peek();
                }
            }
        }

        /// <summary>
        /// Returns null when the requested verbosity exceeds the configured one, so callers must
        /// cope with a null scope; a using statement accepts null. Example: configured Verbosity 20
        /// with a request for 30 gives null, while a request for 10 gives a scope.
        /// </summary>
        ICollectorScope<TValue, TUpdate> ICollectorHierarchy<TValue>.GetChildScope<TUpdate>(int verbosity, string name, Func<ICollectorHierarchy<TValue>, object> getBucket)
        {
            if (!this.IsActive(verbosity))
            {
                return null;
            }

            // getBucket runs once and only after the verbosity check, so inactive requests never
            // evaluate it.
            return new CollectorScope<TUpdate>(
                this,
                name,
                getBucket == null ? null : getBucket(this),
                this.storedUpdates != null);
        }

        ICollectorScope<TValue, TUpdate> ICollectorHierarchy<TValue>.GetNewChildScopeOrSame<TUpdate>(int verbosity, string name, Func<ICollectorHierarchy<TValue>, object> getBucket)
        {
            if (!this.IsActive(verbosity))
            {
                return null;
            }

            ICollector<TValue> collector = this.Current;
            var bucket = getBucket == null ? null : getBucket(this);

            // The match is tested only against Current. A same-named collector further up the
            // stack still gets a new child pushed beneath Current.
            if (object.Equals(name, collector.Name) && object.Equals(bucket, collector.Bucket))
            {
                return new CollectorScope<TUpdate>(this, this.Current, this.storedUpdates != null);
            }

            return new CollectorScope<TUpdate>(this, name, bucket, this.storedUpdates != null);
        }

        ICollector<TValue> ICollectorHierarchy<TValue>.PushCollector(string name, object bucket)
        {
            return this.PushCollector(name, bucket);
        }

        void ICollectorHierarchy<TValue>.PopCollector()
        {
            lock (this.syncRoot)
            {
                // One entry left means only the root remains, so a pop here would come from one
                // more Dispose than there were pushes.
                if (this.collectors.Count == 1)
                {
                    throw new InvalidOperationException("Cannot pop Root collector.");
                }

                this.collectors.Pop();
            }

            // Raised when the outermost open scope has closed and the stack is back to just the
            // root, so handlers see the totals of a finished outermost scope.
            if (this.collectors.Count == 1)
            {
                var popped = this.lastCollectorPopped;
                if (popped != null)
                {
                    popped(this, new CollectorEventArgs<TValue>(this));
                }
            }
        }

        void ICollectorHierarchy<TValue>.ResetCollectors()
        {
            lock (this.syncRoot)
            {
                // Resetting while scopes are open would detach collectors still on the stack from
                // the tree, so it is refused.
                if (this.collectors.Count > 1)
                {
                    throw new InvalidOperationException("CollectorHierarchy is still active.");
                }

                this.root.ResetCollector();
            }
        }

        IEnumerable<UpdateEntry> ICollectorHierarchy<TValue>.GetUpdates()
        {
            if (this.storedUpdates == null)
            {
                return new UpdateEntry[] { };
            }

            // AsReadOnly gives a view over the live list, so updates stored later also appear
            // through it.
            return this.storedUpdates.AsReadOnly();
        }

        internal void StoreUpdate(UpdateEntry update)
        {
            if (this.storedUpdates == null)
            {
                throw new InvalidOperationException("Storing updates is deactivated.");
            }

            lock (this.syncRoot)
            {
                this.storedUpdates.Add(update);
            }
        }

        private event EventHandler<CollectorEventArgs<TValue>> lastCollectorPopped;

        private Collector PushCollector(string name, object bucket)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            // Names made only of whitespace are rejected, as well as empty ones.
            if (name.Trim() == string.Empty)
            {
                throw new ArgumentException("name");
            }

            lock (this.syncRoot)
            {
                this.hasData = true;

                // Adds the child under whichever collector is on top of the stack, reusing an
                // existing child with the same name and bucket.
                Collector child = this.collectors.Peek().AddChild(name, bucket);
                this.collectors.Push(child);
                return child;
            }
        }

        private bool IsActive(int verbosity)
        {
            // A request passes when its verbosity is at or below the configured level; with no
            // configured level, every request fails.
            if (this.configuration.Verbosity.HasValue)
            {
                return this.configuration.Verbosity.Value >= verbosity;
            }

            return false;
        }
    }
}
