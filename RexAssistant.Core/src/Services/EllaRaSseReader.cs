using System.IO;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace RexAssistant.Core.Services
{
    /// <summary>
    /// A single Server-Sent Event frame from the proxy's chat stream, as read by
    /// EllaRaSseReader. Lines other than event and data fields (such as comment
    /// lines starting with ':') are skipped by the reader.
    /// </summary>
    public sealed class EllaRaSseFrame
    {
        public string EventName { get; }
        public string Data { get; }

        public EllaRaSseFrame(string eventName, string data)
        {
            EventName = eventName;
            Data = data;
        }
    }

    public static class EllaRaSseReader
    {
        /// <summary>
        /// Reads one event block. Returns null only when the reader ends before any event or data
        /// line; a partial block at end of stream is still returned as a frame.
        /// </summary>
        public static async Task<EllaRaSseFrame> ReadFrameAsync(TextReader reader, CancellationToken cancellationToken)
        {
            string eventName = null;
            var dataBuilder = new StringBuilder();
            var hasContent = false;

            string line;
            while ((line = await reader.ReadLineAsync().ConfigureAwait(false)) != null)
            {
                // Checked only after each line arrives, so a stalled read is not interrupted by
                // this check.
                cancellationToken.ThrowIfCancellationRequested();

                if (line.Length == 0)
                {
                    // Empty line marks the end of an event block.
                    if (hasContent)
                    {
                        // Event name defaults to "message" as in the SSE format; multiple data
                        // lines are joined with newlines, e.g. "data: a" and "data: b" give
                        // "a\nb".
                        return new EllaRaSseFrame(eventName ?? "message", dataBuilder.ToString());
                    }
                    continue;
                }

                if (line.StartsWith("event:", System.StringComparison.Ordinal))
                {
                    // TrimStart removes every leading space, not just the single one the SSE
                    // format strips.
                    eventName = line.Substring("event:".Length).TrimStart();
                    hasContent = true;
                    continue;
                }

                if (line.StartsWith("data:", System.StringComparison.Ordinal))
                {
                    if (dataBuilder.Length > 0) dataBuilder.Append('\n');
                    dataBuilder.Append(line.Substring("data:".Length).TrimStart());
                    hasContent = true;
                    continue;
                }
            }

            return hasContent ? new EllaRaSseFrame(eventName ?? "message", dataBuilder.ToString()) : null;
        }
    }
}
