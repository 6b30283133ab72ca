/*
 * Stores cached values in two dictionaries, each guarded by its own lock: one keyed by any object,
 * one keyed by element id and then value name. Getters return CacheMiss instead of throwing, so
 * callers can tell an absent key from a cached null. Setters on a disabled session do nothing, and
 * getters on it always report a miss. Clear empties both maps.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Core
{
    /// <summary>
    /// Holds values (element children, attribute values, ...) cached while a
    /// <see cref="CacheSessionContext"/> is active. A disabled session caches nothing.
    /// </summary>
    [Serializable]
    public class CacheSession
    {
        /// <summary>
        /// Returned by the indexers for keys that hold no value.
        /// </summary>
        public static readonly object CacheMiss = new CacheMissMarker();

        private readonly Dictionary<object, object> values = new Dictionary<object, object>();
        private readonly Dictionary<CacheId, Dictionary<string, object>> elementValues = new Dictionary<CacheId, Dictionary<string, object>>();

        public CacheSession()
            : this(true)
        {
        }

        public CacheSession(bool enabled)
        {
            Enabled = enabled;
        }

        public bool Enabled { get; private set; }

        public object this[object key]
        {
            get
            {
                lock (values)
                {
                    object value;
                    // A cached null comes back as null, not as CacheMiss.
                    return Enabled && values.TryGetValue(key, out value) ? value : CacheMiss;
                }
            }
            set
            {
                if (!Enabled)
                    return;
                lock (values)
                    values[key] = value;
            }
        }

        internal object this[CacheId id, string name]
        {
            get
            {
                lock (elementValues)
                {
                    Dictionary<string, object> entries;
                    object value;
                    return Enabled && elementValues.TryGetValue(id, out entries) && entries.TryGetValue(name, out value)
                        ? value
                        : CacheMiss;
                }
            }
            set
            {
                if (!Enabled)
                    return;
                lock (elementValues)
                {
                    Dictionary<string, object> entries;
                    // The per-element map is created on the first write for that id.
                    if (!elementValues.TryGetValue(id, out entries))
                        elementValues[id] = entries = new Dictionary<string, object>();
                    entries[name] = value;
                }
            }
        }

        /// <summary>A value of element <paramref name="id"/> that concerns the other element <paramref name="other"/> (e.g. a comparison result).</summary>
        internal object this[CacheId id, CacheId other]
        {
            // The other id is folded into the name, e.g. other id 7 gives "cacheid:7", stored in
            // the same per-element map as named values.
            get { return this[id, "cacheid:" + other]; }
            set { this[id, "cacheid:" + other] = value; }
        }

        public void Clear()
        {
            // The maps are cleared one after the other, so a concurrent reader may briefly find
            // values emptied while elementValues still holds entries.
            lock (values)
                values.Clear();
            lock (elementValues)
                elementValues.Clear();
        }

        [Serializable]
        private sealed class CacheMissMarker
        {
            /// <summary>
            /// Equality goes by type, so CacheMiss equals any marker instance, including one
            /// produced by deserialization.
            /// </summary>
            public override bool Equals(object obj)
            {
                return obj is CacheMissMarker;
            }

            public override int GetHashCode()
            {
                return 0;
            }
        }
    }
}
