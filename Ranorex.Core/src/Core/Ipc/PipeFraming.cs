using System;
using System.Buffers;
using System.Buffers.Binary;
using System.IO;
using System.IO.Pipes;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;

namespace Ranorex.Core.Ipc
{
    /// <summary>
    /// Length-prefix framing codec for the named-pipe transport. Every message is written as a 4-byte
    /// little-endian signed int32 byte count followed by that many bytes of serialized payload. A
    /// zero-length frame is a valid empty payload (no trailing body read).
    /// The writers and readers use pooled buffers for the length prefix and the received body.
    /// </summary>
    internal static class PipeFraming
    {
        private const int LengthPrefixSize = 4;

        // The body buffer starts at this size and grows as bytes actually arrive, so the
        // announced length alone never decides how much memory is reserved.
        private const int InitialBodyBufferSize = 64 * 1024;

        /// <summary>
        /// Writes the payload with a pooled 4-byte little-endian length prefix, then flushes once.
        /// Callers must serialize their payload into pooled memory; framing writes no
        /// intermediate message buffer.
        /// </summary>
        internal static async Task WriteFramedAsync(Stream stream, ReadOnlyMemory<byte> payload)
        {
            byte[] lengthPrefix = ArrayPool<byte>.Shared.Rent(LengthPrefixSize);

            try
            {
                BinaryPrimitives.WriteInt32LittleEndian(lengthPrefix.AsSpan(0, LengthPrefixSize), payload.Length);
                await stream.WriteAsync(lengthPrefix, 0, LengthPrefixSize).ConfigureAwait(false);
            }
            finally
            {
                ArrayPool<byte>.Shared.Return(lengthPrefix);
            }

            if (payload.Length > 0)
            {
                ArraySegment<byte> segment = GetArraySegment(payload);
                await stream.WriteAsync(segment.Array, segment.Offset, segment.Count).ConfigureAwait(false);
            }

            await stream.FlushAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// Reads the length prefix and payload into a pooled buffer. The returned value owns the
        /// pooled body; dispose it after deserializing.
        /// </summary>
        internal static async Task<PooledFrame> ReadFramedAsync(Stream stream, CancellationToken cancellationToken = default)
        {
            int length = await ReadLengthPrefixAsync(stream, cancellationToken).ConfigureAwait(false);

            if (length == 0)
            {
                return default;
            }

            byte[] payload = await ReadBodyAsync(stream, length, cancellationToken).ConfigureAwait(false);

            return new PooledFrame(payload, length);
        }

        private static async Task<byte[]> ReadBodyAsync(Stream stream, int length, CancellationToken cancellationToken)
        {
            byte[] buffer = ArrayPool<byte>.Shared.Rent(Math.Min(length, InitialBodyBufferSize));
            int offset = 0;

            try
            {
                while (offset < length)
                {
                    if (offset == buffer.Length)
                    {
                        buffer = GrowBuffer(buffer, offset, length);
                    }

                    int read = await stream.ReadAsync(buffer, offset, Math.Min(buffer.Length, length) - offset, cancellationToken).ConfigureAwait(false);

                    if (read == 0)
                    {
                        throw new EndOfStreamException("Pipe closed before the full message was received.");
                    }

                    offset += read;
                }

                return buffer;
            }
            catch
            {
                ArrayPool<byte>.Shared.Return(buffer);
                throw;
            }
        }

        private static byte[] ReadBody(Stream stream, int length)
        {
            byte[] buffer = ArrayPool<byte>.Shared.Rent(Math.Min(length, InitialBodyBufferSize));
            int offset = 0;

            try
            {
                while (offset < length)
                {
                    if (offset == buffer.Length)
                    {
                        buffer = GrowBuffer(buffer, offset, length);
                    }

                    int read = stream.Read(buffer, offset, Math.Min(buffer.Length, length) - offset);

                    if (read == 0)
                    {
                        throw new EndOfStreamException("Pipe closed before the full message was received.");
                    }

                    offset += read;
                }

                return buffer;
            }
            catch
            {
                ArrayPool<byte>.Shared.Return(buffer);
                throw;
            }
        }

        private static byte[] GrowBuffer(byte[] buffer, int used, int length)
        {
            int newSize = (int)Math.Min((long)buffer.Length * 2, length);
            byte[] larger = ArrayPool<byte>.Shared.Rent(newSize);
            Buffer.BlockCopy(buffer, 0, larger, 0, used);
            ArrayPool<byte>.Shared.Return(buffer);
            return larger;
        }

        /// <summary>
        /// Writes the payload with a pooled 4-byte little-endian length prefix, then flushes once.
        /// Callers must serialize their payload into pooled memory; framing writes no
        /// intermediate message buffer.
        /// </summary>
        internal static void WriteFramed(Stream stream, ReadOnlyMemory<byte> payload)
        {
            byte[] lengthPrefix = ArrayPool<byte>.Shared.Rent(LengthPrefixSize);

            try
            {
                BinaryPrimitives.WriteInt32LittleEndian(lengthPrefix.AsSpan(0, LengthPrefixSize), payload.Length);
                stream.Write(lengthPrefix, 0, LengthPrefixSize);
            }
            finally
            {
                ArrayPool<byte>.Shared.Return(lengthPrefix);
            }

            if (payload.Length > 0)
            {
                ArraySegment<byte> segment = GetArraySegment(payload);
                stream.Write(segment.Array, segment.Offset, segment.Count);
            }

            stream.Flush();
        }

        /// <summary>
        /// Writes the payload with a pooled 4-byte little-endian length prefix but WITHOUT
        /// flushing — the caller must call <c>stream.Flush()</c> afterwards.
        /// </summary>
        internal static void WriteFramedNoFlush(Stream stream, ReadOnlyMemory<byte> payload)
        {
            byte[] lengthPrefix = ArrayPool<byte>.Shared.Rent(LengthPrefixSize);

            try
            {
                BinaryPrimitives.WriteInt32LittleEndian(lengthPrefix.AsSpan(0, LengthPrefixSize), payload.Length);
                stream.Write(lengthPrefix, 0, LengthPrefixSize);
            }
            finally
            {
                ArrayPool<byte>.Shared.Return(lengthPrefix);
            }

            if (payload.Length > 0)
            {
                ArraySegment<byte> segment = GetArraySegment(payload);
                stream.Write(segment.Array, segment.Offset, segment.Count);
            }
        }

        /// <summary>
        /// Reads the length prefix and payload into a pooled buffer. The returned value owns the
        /// pooled body; dispose it after deserializing.
        /// </summary>
        internal static PooledFrame ReadFramed(Stream stream)
        {
            int length = ReadLengthPrefix(stream);

            if (length == 0)
            {
                return default;
            }

            byte[] payload = ReadBody(stream, length);

            return new PooledFrame(payload, length);
        }

        private static async Task<int> ReadLengthPrefixAsync(Stream stream, CancellationToken cancellationToken)
        {
            byte[] lengthBuffer = ArrayPool<byte>.Shared.Rent(LengthPrefixSize);
            int length = await ReadAndValidateLengthAsync(stream, lengthBuffer, cancellationToken)
                .ConfigureAwait(false);
            ArrayPool<byte>.Shared.Return(lengthBuffer);
            return length;
        }

        private static async Task<int> ReadAndValidateLengthAsync(Stream stream, byte[] lengthBuffer, CancellationToken cancellationToken)
        {
            await ReadExactAsync(stream, lengthBuffer, LengthPrefixSize, cancellationToken).ConfigureAwait(false);
            return ValidateLength(BinaryPrimitives.ReadInt32LittleEndian(lengthBuffer));
        }

        private static int ReadLengthPrefix(Stream stream)
        {
            byte[] lengthBuffer = ArrayPool<byte>.Shared.Rent(LengthPrefixSize);

            try
            {
                ReadExact(stream, lengthBuffer, LengthPrefixSize);
                return ValidateLength(BinaryPrimitives.ReadInt32LittleEndian(lengthBuffer));
            }
            finally
            {
                ArrayPool<byte>.Shared.Return(lengthBuffer);
            }
        }

        private static int ValidateLength(int length)
        {
            if (length < 0)
            {
                throw new InvalidOperationException("Invalid framed message length: " + length);
            }

            return length;
        }

        private static ArraySegment<byte> GetArraySegment(ReadOnlyMemory<byte> payload)
        {
            if (MemoryMarshal.TryGetArray(payload, out ArraySegment<byte> segment))
            {
                return segment;
            }

            byte[] copy = payload.ToArray();
            return new ArraySegment<byte>(copy, 0, copy.Length);
        }

        private static async Task ReadExactAsync(Stream stream, byte[] buffer, int count, CancellationToken cancellationToken)
        {
            int offset = 0;

            while (offset < count)
            {
                int read = await stream.ReadAsync(buffer, offset, count - offset, cancellationToken).ConfigureAwait(false);

                if (read == 0)
                {
                    throw new EndOfStreamException("Pipe closed before the full message was received.");
                }

                offset += read;
            }
        }

        private static void ReadExact(Stream stream, byte[] buffer, int count)
        {
            int offset = 0;

            while (offset < count)
            {
                int read = stream.Read(buffer, offset, count - offset);

                if (read == 0)
                {
                    throw new EndOfStreamException("Pipe closed before the full message was received.");
                }

                offset += read;
            }
        }
    }

    internal readonly struct PooledFrame : IDisposable
    {
        private readonly byte[] rented;

        internal PooledFrame(byte[] rented, int length)
        {
            this.rented = rented;
            Length = length;
        }

        internal int Length { get; }

        internal ReadOnlyMemory<byte> Memory => rented == null
            ? ReadOnlyMemory<byte>.Empty
            : new ReadOnlyMemory<byte>(rented, 0, Length);

        public void Dispose()
        {
            if (rented != null)
            {
                ArrayPool<byte>.Shared.Return(rented);
            }
        }
    }
}
