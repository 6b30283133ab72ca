using System;

namespace Ranorex.SharedWeb.ObroNix.Collections
{
    /// <summary>
    /// Ring buffer. Supports FIFO queue operations, optional overflow when full, and bulk read.
    /// All operations are O(1), assuming cheap coping of T elements.
    /// </summary>
    public sealed class RingBuffer<T>
    {
        private readonly T[] buffer;
        private readonly bool allowOverflow;

        private int begin;
        private int count;

        /// <summary>
        /// Construct a new ring buffer object.
        /// </summary>
        /// <param name="capacity">Buffer capacity. Must be positive number.</param>
        /// <param name="allowOverflow">Whether to allow behaviour, where extra append after
        /// buffer is full will cause eviction of old item in the buffer and add the new item in return.
        /// This makes it use for log streaming services.</param>
        public RingBuffer(int capacity, bool allowOverflow = false)
        {
            if (capacity <= 0) throw new ArgumentException("Capacity must be positive.", nameof(capacity));
            buffer = new T[capacity];
            this.allowOverflow = allowOverflow;
        }

        public void Append(T item)
        {
            if (count == buffer.Length)
            {
                if (!allowOverflow) throw new InvalidOperationException("Buffer is full");
                // Evict old element, advance begin pointer forwarding, shrink count, 'pop' one and continue
                begin = (begin + 1) % buffer.Length;
                --count;
            }

            // At this point, there is free space and we append
            var write = (begin + count) % buffer.Length;
            buffer[write] = item;
            ++count;
        }

        /// <summary>
        /// Convert from ring to contiguous array representation. The objects are in the same order as were appended.
        /// </summary>
        /// <returns>A new empty array if the buffer is empty, otherwise new T[] array with copied elements.</returns>
        public T[] ToArray()
        {
            var result = new T[count];
            for (int i = 0; i < count; ++i)
            {
                result[i] = buffer[(begin + i) % buffer.Length];
            }
            return result;
        }
    }
}
