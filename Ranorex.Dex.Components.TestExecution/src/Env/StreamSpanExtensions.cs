using System;
using System.IO;

namespace Ranorex.Dex.Components.TestExecution.Env
{
    /// <summary>
    /// The span overloads of Stream that .NET Framework lacks (built for net48 only).
    /// </summary>
    internal static class StreamSpanExtensions
    {
        public static void Write(this Stream stream, ReadOnlySpan<byte> buffer)
        {
            stream.Write(buffer.ToArray(), 0, buffer.Length);
        }

        public static int Read(this Stream stream, Span<byte> buffer)
        {
            var bytes = new byte[buffer.Length];
            var read = stream.Read(bytes, 0, bytes.Length);
            bytes.AsSpan(0, read).CopyTo(buffer);
            return read;
        }
    }
}
