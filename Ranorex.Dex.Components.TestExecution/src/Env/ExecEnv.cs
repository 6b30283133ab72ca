/*
 * Locates the replay service's named pipe for a test process and sends it simple control calls as
 * length-prefixed MessagePack messages. RxIpcPipeName scans the local pipe namespace for a name
 * carrying the process id, pulls out the tag between the "Rx" prefix and "ReplayIpcService", and
 * rebuilds the full pipe name with the current session id. ReplayServiceProxyCore repeats that
 * lookup on every call, opens a fresh pipe connection and writes one framed request. It then reads
 * one framed response and decodes its result as a string. Most public methods turn IO failures
 * into null or no-op so a vanished test process does not break the caller.
 */
using System;
using System.Buffers;
using System.Buffers.Binary;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using Ranorex.Common.Types;
using static Ranorex.Core.IpcRemotingService;
using Ranorex.Core.Recorder;
using MessagePack;
using MessagePack.Resolvers;
using NLog;

namespace Ranorex.Dex.Components.TestExecution.Env
{
    /// <summary>
    /// Builds pipe names of the form Rx{tag}ReplayIpcService{pid}_S{session}; file listing and
    /// session lookup are injected so the search can be driven without real pipes.
    /// </summary>
    internal class RxIpcPipeName
    {
        private static readonly string servicePattern = "Rx{0}ReplayIpcService{1}_S{2}";
        private static readonly string implName = "ReplayIpcService";
        private static readonly string prefix = "Rx";

        private readonly Func<string, string[]> getFiles;
        private readonly Func<int> getCurrentSession;

        /// <summary>
        /// Shared default used by ReplayServiceProxyCore, listing pipes through Directory.GetFiles
        /// and taking the session id of the current process.
        /// </summary>
        public static RxIpcPipeName Instance = new RxIpcPipeName(
            getFiles: Directory.GetFiles,
            getCurrentSession: () => Process.GetCurrentProcess().SessionId);

        public RxIpcPipeName(Func<string, string[]> getFiles, Func<int> getCurrentSession)
        {
            this.getFiles = getFiles;
            this.getCurrentSession = getCurrentSession;
        }

        public Opt<string> FindReplayService(int testProcessId)
        {
            // A null tag from a failed search becomes Opt.None in FromVersion, so callers only
            // need to check HasValue.
            return FromVersion(testProcessId, FindVersionTag(testProcessId));
        }

        public Opt<string> FromVersion(int testProcessId, string versionTag)
        {
            if (versionTag == null) return Opt<string>.None;
            // Example: tag "ABC", process 42, session 1 gives "RxABCReplayIpcService42_S1".
            return Opt.From(string.Format(servicePattern, versionTag, testProcessId, getCurrentSession()));
        }

        private string FindVersionTag(int testProcessId)
        {
            // Keeps the first pipe whose name starts with "Rx" and contains "ReplayIpcService"
            // followed by the process id.
            string longestName = Find(p => p.StartsWith(prefix) && p.Contains(implName + testProcessId));
            return ReadTag(longestName);
        }

        private string Find(Func<string, bool> filter)
        {
            try
            {
                // Listing "//./pipe/" enumerates the machine's named pipes; Path.GetFileName
                // strips the directory part so the filter sees bare pipe names.
                var files = getFiles("//./pipe/").Select(p => Path.GetFileName(p)).ToList().Where(filter);
                return files.FirstOrDefault();
            }
            catch (DirectoryNotFoundException) // no pipes found
            {
                // Any failure to list pipes is reported as "not found" (null) rather than thrown.
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static string ReadTag(string service)
        {
            if (service == null) return null;
            // The filter guarantees the name starts with the prefix, so begin is 2; for
            // "RxABCReplayIpcService42" the tag is the "ABC" between index 2 and the start of
            // "ReplayIpcService".
            var begin = service.IndexOf(prefix) + prefix.Length;
            var end = service.IndexOf(implName);
            return service.Substring(begin, end - begin);
        }
    }

    internal sealed class ReplayServiceProxyCore : IReplayService, IPingable
    {
        /// <summary>
        /// Timeout for connecting to the pipe only; reads and writes after connecting have no
        /// timeout here.
        /// </summary>
        private const int TimeoutMs = 2000;
        private const int LengthPrefixSize = 4;

        // The wire framing is a 4-byte little-endian length followed by a msgpack-encoded
        // request / response envelope.
        private static readonly MessagePackSerializerOptions MsgPackOpts =
            MessagePackSerializerOptions.Standard
                .WithResolver(ContractlessStandardResolverAllowPrivate.Instance);

        /// <summary>
        /// Request envelope: method name plus each argument as its own pre-serialized byte array;
        /// serialized contractlessly by property name.
        /// </summary>
        private sealed class PipeRequest
        {
            public string Method { get; set; }
            public byte[][] Args { get; set; }
        }

        /// <summary>
        /// Response envelope; only Result and Error are inspected by Invoke.
        /// </summary>
        private sealed class PipeResponse
        {
            public byte[] Result { get; set; }
            public string Error { get; set; }
            public string ErrorEncoded { get; set; }
            public byte[] OutParams { get; set; }
        }

        /// <summary>
        /// IBufferWriter&lt;byte&gt; backed by an ArrayPool-rented byte[] so the request serializer
        /// doesn't churn the GC. Caller owns disposal; lifetime of the serialized bytes is bounded
        /// to the Dispose call.
        /// </summary>
        private sealed class PooledBufferWriter : IBufferWriter<byte>, IDisposable
        {
            private const int MinimumBufferSize = 256;
            private byte[] buffer;
            private int written;

            /// <summary>
            /// Values below 1 fall back to 256; the pool may hand out a larger array, and all
            /// capacity checks use buffer.Length rather than the requested size.
            /// </summary>
            internal PooledBufferWriter(int initialCapacity = MinimumBufferSize)
            {
                buffer = ArrayPool<byte>.Shared.Rent(initialCapacity < 1 ? MinimumBufferSize : initialCapacity);
                written = 0;
            }

            /// <summary>
            /// Only valid until Dispose or the next growth, since both return the underlying array
            /// to the pool.
            /// </summary>
            internal ReadOnlyMemory<byte> WrittenMemory => new ReadOnlyMemory<byte>(buffer, 0, written);

            public void Advance(int count)
            {
                if (count < 0) throw new ArgumentOutOfRangeException(nameof(count));
                // Guards against the serializer claiming more bytes than the span it was given.
                if (written + count > buffer.Length)
                    throw new InvalidOperationException("Cannot advance past the end of the pooled buffer.");
                written += count;
            }

            public Memory<byte> GetMemory(int sizeHint = 0)
            {
                EnsureCapacity(sizeHint);
                return new Memory<byte>(buffer, written, buffer.Length - written);
            }

            public Span<byte> GetSpan(int sizeHint = 0)
            {
                EnsureCapacity(sizeHint);
                return new Span<byte>(buffer, written, buffer.Length - written);
            }

            public void Dispose()
            {
                if (buffer != null)
                {
                    ArrayPool<byte>.Shared.Return(buffer, clearArray: false);
                    buffer = null;
                }
            }

            private void EnsureCapacity(int sizeHint)
            {
                // A hint of zero means "any space", treated as needing at least one byte.
                if (sizeHint < 1) sizeHint = 1;
                if (sizeHint <= buffer.Length - written) return;

                // Grows to at least double; e.g. length 256 with 200 written and a hint of 100
                // rents max(300, 512) = 512 bytes and copies the 200 written bytes across.
                int growTo = Math.Max(written + sizeHint, buffer.Length * 2);
                byte[] replacement = ArrayPool<byte>.Shared.Rent(growTo);
                System.Buffer.BlockCopy(buffer, 0, replacement, 0, written);
                ArrayPool<byte>.Shared.Return(buffer, clearArray: false);
                buffer = replacement;
            }
        }

        private readonly int testProcessId;

        /// <summary>
        /// Only the process id is kept; the pipe is looked up again on each call, so a restarted
        /// service is found without rebuilding the proxy.
        /// </summary>
        public ReplayServiceProxyCore(int testProcessId)
        {
            this.testProcessId = testProcessId;
        }

        public void Stop()
        {
            try
            {
                // IO errors such as a pipe closed mid-message are swallowed so control calls
                // against an ended process do nothing.
                Invoke("Stop");
            }
            catch (IOException) { }
        }

        public string GetCurrentState()
        {
            try
            {
                return Invoke("GetCurrentState");
            }
            catch (IOException)
            {
                return null;
            }
        }

        public string GetCurrentExeState()
        {
            try
            {
                // A null result becomes an empty string, IO failure gives null, and any other
                // failure, including a service-reported error, gives "".
                return Invoke("GetCurrentExeState") ?? string.Empty;
            }
            catch (IOException)
            {
                return null;
            }
            catch
            {
                return "";
            }
        }

        public void Pause()
        {
            try
            {
                Invoke("Pause");
            }
            catch (IOException) { }
        }

        public void Resume()
        {
            try
            {
                Invoke("Resume");
            }
            catch (IOException) { }
        }

        public void Ping()
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returns null when no pipe is found, the connect times out, or the response frame has
        /// length zero; a response carrying Error is thrown as InvalidOperationException.
        /// </summary>
        private string Invoke(string method, params byte[][] args)
        {
            Opt<string> pipe = RxIpcPipeName.Instance.FindReplayService(testProcessId);
            if (!pipe.HasValue) return null;

            var request = new PipeRequest { Method = method, Args = args ?? Array.Empty<byte[]>() };

            using (var client = new NamedPipeClientStream(".", pipe.Value, PipeDirection.InOut))
            {
                try
                {
                    client.Connect(TimeoutMs);
                }
                catch (TimeoutException)
                {
                    return null;
                }

                // The pooled request bytes are written before the writer is disposed, because
                // WrittenMemory points into the rented array.
                using (var writer = new PooledBufferWriter(256))
                {
                    MessagePackSerializer.Serialize(writer, request, MsgPackOpts);
                    WriteFramed(client, writer.WrittenMemory.Span);
                }

                int len = ReadLengthPrefix(client);
                // A zero-length frame is read as "no result" rather than an empty envelope.
                if (len == 0) return null;

                // The rented array may be longer than len, so every read and deserialize is sliced
                // to exactly len bytes.
                byte[] body = ArrayPool<byte>.Shared.Rent(len);
                try
                {
                    ReadExact(client, new Span<byte>(body, 0, len));
                    var response = MessagePackSerializer.Deserialize<PipeResponse>(new ReadOnlyMemory<byte>(body, 0, len), MsgPackOpts);

                    if (response.Error != null)
                        throw new InvalidOperationException(response.Error);

                    if (response.Result == null)
                        return null;

                    // Result holds a MessagePack-encoded string, so it is decoded a second time.
                    return MessagePackSerializer.Deserialize<string>(response.Result, MsgPackOpts);
                }
                finally
                {
                    ArrayPool<byte>.Shared.Return(body, clearArray: false);
                }
            }
        }

        private static void WriteFramed(Stream stream, ReadOnlySpan<byte> payload)
        {
            Span<byte> lengthBytes = stackalloc byte[LengthPrefixSize];
            // Example: a 10-byte payload is preceded by 0A 00 00 00.
            BinaryPrimitives.WriteInt32LittleEndian(lengthBytes, payload.Length);
            stream.Write(lengthBytes);
            if (payload.Length > 0) stream.Write(payload);
            stream.Flush();
        }

        private static int ReadLengthPrefix(Stream stream)
        {
            Span<byte> lengthBytes = stackalloc byte[LengthPrefixSize];
            ReadExact(stream, lengthBytes);
            int length = BinaryPrimitives.ReadInt32LittleEndian(lengthBytes);
            // A negative length can only come from a corrupt frame; rejecting it keeps the pool
            // rent and span slicing from failing obscurely.
            if (length < 0)
                throw new InvalidOperationException($"Invalid framed message length: {length}");
            return length;
        }

        /// <summary>
        /// Pipe reads may return fewer bytes than asked, so this loops until the span is full; a
        /// zero-byte read means the other end closed, raised as EndOfStreamException.
        /// </summary>
        private static void ReadExact(Stream stream, Span<byte> buffer)
        {
            int total = 0;
            while (total < buffer.Length)
            {
                int read = stream.Read(buffer.Slice(total));
                if (read == 0)
                    throw new EndOfStreamException("Pipe closed before the full message was received.");
                total += read;
            }
        }
    }
}
