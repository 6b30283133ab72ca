using System;

namespace Ranorex.SharedWeb.ObroNix.Collections
{
    /// <summary>
    /// A traditional <a href="http://en.wikipedia.org/wiki/Circular_buffer">RingBuffer</a>.
    /// This implementation is not thread safe but has fixed memory consumption.
    /// </summary>
    /// <typeparam name="T">The type to store in the buffer.</typeparam>
    public sealed class RingBuffer<T>
    {
        readonly T[] buffer;
        readonly bool allowOverflow;

        int begin;
        int count;

        /// <summary>
        /// Create a new RingBuffer with a given capacity.
        /// </summary>
        /// <param name="capacity">The initial capacity.</param>
        /// <param name="allowOverflow">Allow to overflow the buffer by removing the oldest element.</param>
        public RingBuffer(int capacity, bool allowOverflow = false)
        {
            if (capacity <= 0)
            {
                throw new ArgumentException("Capacity must be positive.", nameof(capacity));
            }

            buffer = new T[capacity];
            this.allowOverflow = allowOverflow;
        }

        /// <summary>
        /// Add a new element to the end of the buffer.
        /// </summary>
        /// <param name="item">The item to add.</param>
        public void Append(T item)
        {
            // When full and overflow is allowed, the oldest item is dropped by advancing begin.
            // Capacity 3 holding 1,2,3 then appending 4 gives 2,3,4.
            if (count == buffer.Length)
            {
                // Without overflow, appending to a full buffer throws and leaves the contents
                // unchanged.
                if (!allowOverflow) { throw new InvalidOperationException("Buffer is full"); }
                begin = (begin + 1) % buffer.Length;
                count--;
            }

            int target = (begin + count) % buffer.Length;
            buffer[target] = item;
            count += 1;
        }

        /// <summary>
        /// Convert the contents of the buffer to an array.
        /// </summary>
        /// <returns>The items in the buffer from begin to end.</returns>
        public T[] ToArray()
        {
            var res = new T[count];
            for (int i = 0; i < count; ++i)
            {
                // Items are copied oldest first, wrapping around the end of the array.
                res[i] = buffer[(begin + i) % buffer.Length];
            }
            return res;
        }
    }
}
