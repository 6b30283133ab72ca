namespace Ranorex.SharedWeb.ObroNix.Collections {
  /// <summary>
  /// A simple fixed-size ring buffer.
  /// </summary>
  /// <typeparam name="T">Type of the buffer elements.</typeparam>
  public sealed class RingBuffer<T> {
    readonly T[] buffer;
    readonly bool allowOverflow;

    /// <summary>
    /// begin is the index of the oldest element and count is between 0 and capacity.
    /// </summary>
    int begin, count;

    /// <summary>
    /// Initializes a new instance of the <see cref="RingBuffer{T}"/> class with the given fixed capacity.
    /// </summary>
    /// <param name="capacity">The capacity.</param>
    /// <param name="allowOverflow">
    /// Value indicating whether to allow buffer overflow.
    /// If true, the oldest element is discarded when a new one is appended and no free slots are left. If false, the buffer is read-only when no free slots are left.
    /// </param>
    public RingBuffer(int capacity, bool allowOverflow = false) {
      if(capacity <= 0)
        throw new System.ArgumentException("Capacity must be positive.", nameof(capacity));

      buffer = new T[capacity];
      this.allowOverflow = allowOverflow;
    }

    /// <summary>
    /// Append an item at the end of the buffer. Depending on <see cref="allowOverflow"/>, it can happen that either the current first item is discarded, or an error is thrown when no free slot is left.
    /// </summary>
    /// <param name="item">The item to add.</param>
    /// <exception cref="System.InvalidOperationException">Throws if not additional item can be added, and <see cref="allowOverflow"/> is set to false.</exception>
    public void Append(T item) {
      if(count == buffer.Length) {
        if(!allowOverflow)
          throw new System.InvalidOperationException("Buffer is full");

        // On overflow the oldest element is dropped by moving begin, and its slot is then
        // overwritten below.
        begin = (begin + 1) % buffer.Length;
        --count;
      }

      // Capacity 3, begin 2, count 1 writes to index 0.
      var index = (begin + count) % buffer.Length;
      buffer[index] = item;
      ++count;
    }

    /// <summary>
    /// Returns a copy of the buffer as array.
    /// </summary>
    public T[] ToArray() {
      var result = new T[count];
      for(int i = 0; i < count; ++i)
        result[i] = buffer[(begin + i) % buffer.Length];
      return result;
    }
  }
}
