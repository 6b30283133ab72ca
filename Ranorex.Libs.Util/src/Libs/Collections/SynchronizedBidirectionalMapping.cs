/*
 * Defines a two-way lookup between values of two types, plus a wrapper that serializes access to
 * any such mapping. The wrapper keeps an inner mapping and forwards each call to it while holding
 * a private lock, so concurrent callers run one operation at a time. Count is the only member read
 * without that lock. The parameterless constructor wraps a new BidirectionalMapping, and the other
 * constructor wraps a mapping supplied by the caller.
 */
namespace Ranorex.Libs.Collections
{
    using System;
    using System.Collections.Generic;
    using Ranorex.Core;

    /// <summary>
    /// Lookups, removals and adds work from either side of a pair, and each operation has a Try
    /// form that reports success as a bool.
    /// </summary>
    internal interface IBidirectionalMapping<TFirst, TSecond>
    {
        int Count { get; }

        void Add(TFirst first, TSecond second);

        TSecond GetByFirst(TFirst first);

        TFirst GetBySecond(TSecond second);

        void RemoveByFirst(TFirst first);

        void RemoveBySecond(TSecond second);

        bool TryAdd(TFirst first, TSecond second);

        bool TryGetByFirst(TFirst first, out TSecond second);

        bool TryGetBySecond(TSecond second, out TFirst first);

        bool TryRemoveByFirst(TFirst first);

        bool TryRemoveBySecond(TSecond second);

        void Clear();
    }

    internal sealed class SynchronizedBidirectionalMapping<TFirst, TSecond>
        : IBidirectionalMapping<TFirst, TSecond>
    {
        /// <summary>
        /// Holds the pairs; every member except Count calls into it under lockObject.
        /// </summary>
        private readonly IBidirectionalMapping<TFirst, TSecond> inner;

        /// <summary>
        /// Private monitor, one per wrapper, so only the calls below contend for it.
        /// </summary>
        private readonly object lockObject = new object();

        public SynchronizedBidirectionalMapping()
            : this(new BidirectionalMapping<TFirst, TSecond>())
        {
        }

        /// <summary>
        /// Rejects a null inner mapping at construction, so later forwarding never meets a null
        /// reference.
        /// </summary>
        public SynchronizedBidirectionalMapping(IBidirectionalMapping<TFirst, TSecond> inner)
        {
            if (inner == null)
                throw new ArgumentNullException("inner");

            this.inner = inner;
        }

        public int Count
        {
            // Reads the inner count directly, without taking lockObject.
            get { return inner.Count; }
        }

        public void Add(TFirst first, TSecond second)
        {
            lock (lockObject)
                inner.Add(first, second);
        }

        public TSecond GetByFirst(TFirst first)
        {
            lock (lockObject)
                return inner.GetByFirst(first);
        }

        public TFirst GetBySecond(TSecond second)
        {
            lock (lockObject)
                return inner.GetBySecond(second);
        }

        public void RemoveByFirst(TFirst first)
        {
            lock (lockObject)
                inner.RemoveByFirst(first);
        }

        public void RemoveBySecond(TSecond second)
        {
            lock (lockObject)
                inner.RemoveBySecond(second);
        }

        public bool TryAdd(TFirst first, TSecond second)
        {
            lock (lockObject)
                return inner.TryAdd(first, second);
        }

        public bool TryGetByFirst(TFirst first, out TSecond second)
        {
            // The out value is assigned by the inner call while the lock is still held.
            lock (lockObject)
                return inner.TryGetByFirst(first, out second);
        }

        public bool TryGetBySecond(TSecond second, out TFirst first)
        {
            lock (lockObject)
                return inner.TryGetBySecond(second, out first);
        }

        public bool TryRemoveByFirst(TFirst first)
        {
            lock (lockObject)
                return inner.TryRemoveByFirst(first);
        }

        public bool TryRemoveBySecond(TSecond second)
        {
            lock (lockObject)
                return inner.TryRemoveBySecond(second);
        }

        public void Clear()
        {
            lock (lockObject)
                inner.Clear();
        }
    }
}
