using System;
using System.Buffers;

namespace Ranorex.Core.Ipc {

  /// <summary>
  /// Pool-backed IBufferWriter&lt;byte&gt; that builds its output in-place.
  /// Exposes the written bytes as a ReadOnlyMemory&lt;byte&gt; over a pooled buffer;
  /// Dispose returns the backing storage.
  /// </summary>
  internal sealed class PooledBufferWriter : IBufferWriter<byte>, IDisposable {
    private const int MinimumBufferSize = 256;
    private byte[] buffer;
    private int written;

    internal PooledBufferWriter(int initialCapacity = MinimumBufferSize) {
      buffer = ArrayPool<byte>.Shared.Rent(initialCapacity < 1 ? MinimumBufferSize : initialCapacity);
      written = 0;
    }

    /// <summary>
    /// View over the bytes advanced so far without copying. The memory is only valid
    /// for as long as the writer has not been disposed and the pool has not reused
    /// the backing buffer.
    /// </summary>
    internal ReadOnlyMemory<byte> WrittenMemory {
      get {
        return new ReadOnlyMemory<byte>(buffer, 0, written);
      }
    }

    public void Advance(int count) {
      if (count < 0)
        throw new ArgumentOutOfRangeException("count");
      if (written + count > buffer.Length)
        throw new InvalidOperationException("Cannot advance past the end of the pooled buffer.");
      written += count;
    }

    public Memory<byte> GetMemory(int sizeHint = 0) {
      EnsureCapacity(sizeHint);
      return new Memory<byte>(buffer, written, buffer.Length - written);
    }

    public Span<byte> GetSpan(int sizeHint = 0) {
      EnsureCapacity(sizeHint);
      return new Span<byte>(buffer, written, buffer.Length - written);
    }

    public void Dispose() {
      if (buffer != null) {
        ArrayPool<byte>.Shared.Return(buffer, clearArray: false);
        buffer = null;
      }
    }

    private void EnsureCapacity(int sizeHint) {
      if (sizeHint < 1)
        sizeHint = 1;

      if (sizeHint <= buffer.Length - written)
        return;

      var newSize = Math.Max(written + sizeHint, buffer.Length * 2);
      var newBuffer = ArrayPool<byte>.Shared.Rent(newSize);
      Buffer.BlockCopy(buffer, 0, newBuffer, 0, written);
      ArrayPool<byte>.Shared.Return(buffer, clearArray: false);
      buffer = newBuffer;
    }
  }
}
