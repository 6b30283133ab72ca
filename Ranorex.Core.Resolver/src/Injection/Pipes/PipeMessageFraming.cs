#pragma warning disable 1591 // XML Comments
using System;
using System.Text;

namespace Ranorex.Core.Injection.Pipes
{
    /// <summary>
    /// Frames a message as a 4-byte little-endian byte count followed by its UTF-8 bytes.
    /// </summary>
    internal static class PipeMessageFraming
    {
        internal static bool WriteMessage(IntPtr handle, string message)
        {
            var body = Encoding.UTF8.GetBytes(message ?? string.Empty);
            return WriteAll(handle, BitConverter.GetBytes(body.Length)) && WriteAll(handle, body);
        }

        /// <summary>
        /// Returns null on a read failure or when the announced length exceeds maxLength.
        /// </summary>
        internal static string ReadMessageAsString(IntPtr handle, int maxLength)
        {
            var prefix = ReadAll(handle, 4);
            if (prefix == null)
                return null;
            var length = BitConverter.ToInt32(prefix, 0);
            if (length < 0 || length > maxLength)
                return null;
            var body = length == 0 ? new byte[0] : ReadAll(handle, length);
            return body == null ? null : Encoding.UTF8.GetString(body);
        }

        static bool WriteAll(IntPtr handle, byte[] data)
        {
            int written;
            return NativePipeInterop.WriteFile(handle, data, data.Length, out written, IntPtr.Zero) && written == data.Length;
        }

        static byte[] ReadAll(IntPtr handle, int count)
        {
            var result = new byte[count];
            var offset = 0;
            var chunk = new byte[Math.Min(count, 64 * 1024)];
            while (offset < count)
            {
                int read;
                if (!NativePipeInterop.ReadFile(handle, chunk, Math.Min(chunk.Length, count - offset), out read, IntPtr.Zero) || read == 0)
                    return null;
                Buffer.BlockCopy(chunk, 0, result, offset, read);
                offset += read;
            }
            return result;
        }
    }
}
