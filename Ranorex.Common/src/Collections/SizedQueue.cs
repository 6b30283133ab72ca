/*
 * Bounded FIFO queue built in steps: CreateWithSize fixes the capacity, WithInitialItems
 * optionally supplies starting items, and AndOverflowAction picks what happens when Enqueue meets
 * a full queue and builds the instance. Initial items go through Enqueue, so the chosen overflow
 * action applies to them as well. The remaining members forward to the inner Queue<T>.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Validation;

namespace Ranorex.Common.Collections
{
    public class SizedQueue<T> : IEnumerable<T>, IReadOnlyCollection<T>, ICollection 
    {
        /// <summary>
        /// Both overflow actions receive the oldest item. Enqueue dequeues after DequeueOldestItem,
        /// which does nothing itself, while ThrowException stops Enqueue before anything changes.
        /// </summary>
        public sealed class OverflowActions
        {
            public Action<T> DequeueOldestItem { get; } = _ => { };
            public Action<T> ThrowException { get; } = _ => throw new InvalidOperationException(string.Format(Localization.SizedQueueLimit));
        }

        public class SizedQueueBuilder
        {
            private readonly int size;
            private IEnumerable<T> items = Enumerable.Empty<T>();
            
            internal SizedQueueBuilder(int size)
            {
                this.size = size;
            }

            public SizedQueueBuilder WithInitialItems(IEnumerable<T> items)
            {
                this.items = items.CheckNotNull(nameof(items));
                return this;
            }

            public SizedQueue<T> AndOverflowAction(Func<OverflowActions, Action<T>> selector)
            {
                selector.CheckNotNull(nameof(selector));
                // Capacity is validated only here, when the private constructor runs, so
                // CreateWithSize accepts any number.
                return new SizedQueue<T>(size, items, selector(new OverflowActions()));
            }
        }

        public static SizedQueueBuilder CreateWithSize(int size) => new SizedQueueBuilder(size);

        private readonly Queue<T> queue;
        private readonly int size;
        private readonly Action<T> overflowCallback;

        private SizedQueue(int size, IEnumerable<T> items, Action<T> overflowCallback)
        {
            size.CheckGreaterEqual(1, nameof(size));
            items.CheckNotNull(nameof(items));
            this.overflowCallback = overflowCallback.CheckNotNull(nameof(overflowCallback));

            queue = new Queue<T>(size);
            this.size = size;

            foreach (var item in items)
                Enqueue(item);
        }

        public void Enqueue(T item)
        {
            // With size 2 holding a, b, enqueueing c passes a to the callback and then drops it,
            // leaving b, c; if the callback throws, the queue stays a, b and c is not added.
            if (queue.Count >= size)
            {
                overflowCallback(queue.Peek());
                queue.Dequeue();
            }

            queue.Enqueue(item);
        }

        /// <summary>
        /// Items before a throwing overflow stay enqueued; the ones after it are not added.
        /// </summary>
        public void EnqueueRange(IEnumerable<T> items)
        {
            foreach (var item in items)
                Enqueue(item);
        }

        public T Dequeue()
        {
            return queue.Dequeue();
        }

        public T Peek()
        {
            return queue.Peek();
        }

        public IEnumerator<T> GetEnumerator()
        {
            return queue.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return queue.GetEnumerator();
        }

        public void Clear()
        {
            queue.Clear();
        }

        public int Count => queue.Count;

        public bool Contains(T item)
        {
            return queue.Contains(item);
        }

        public void CopyTo(Array array, int index)
        {
            ((ICollection)queue).CopyTo(array, index);
        }

        object ICollection.SyncRoot => ((ICollection)queue).SyncRoot;

        bool ICollection.IsSynchronized => ((ICollection)queue).IsSynchronized;
    }
}
