/*
 * Wraps a WebSocket with text-oriented send, receive and close operations. PostMessage sends a
 * string as one UTF-8 text message. ReadTextMessage gathers frames up to the end of a message and
 * decodes them. It returns null when the socket is not open, the peer closes, the read times out
 * or a WebSocket error occurs. Close performs a normal close only in states that allow it and
 * ignores WebSocket errors, while ConnectionInfo reports whether the socket is still open.
 */
using System;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Ranorex.SharedWeb.ObroNix.Http.WS
{
    /// <summary>
    /// A WebSocket connection.
    /// </summary>
    public sealed class WebSocketConnection
    {
        readonly WebSocket socket;

        internal WebSocketConnection(WebSocket socket)
        {
            this.socket = socket;
            Connection = new ConnectionInfo(socket);
        }

        /// <summary>
        /// The timeout for read attempts (milliseconds).
        /// </summary>
        public int ReadTimeout { get; set; }


        /// <summary>
        /// The connection info.
        /// </summary>
        public ConnectionInfo Connection { get; }

        /// <summary>
        /// The connection info.
        /// </summary>
        public sealed class ConnectionInfo
        {
            readonly WebSocket socket;

            internal ConnectionInfo(WebSocket socket)
            {
                this.socket = socket;
            }

            /// <summary>
            /// Reads the live socket state on each access, so it turns false once a close begins or
            /// the connection drops.
            /// </summary>
            public bool Active => socket.State == WebSocketState.Open;
        }

        /// <summary>
        /// Post a text message to the other end.
        /// </summary>
        /// <param name="message">The message.</param>
        public async Task PostMessage(string message)
        {
            // A null message is sent as an empty text message; send errors are not caught here.
            var bytes = Encoding.UTF8.GetBytes(message ?? string.Empty);
            await socket.SendAsync(new ArraySegment<byte>(bytes), WebSocketMessageType.Text, endOfMessage: true,
                                   CancellationToken.None)
                        .ConfigureAwait(false);
        }

        /// <summary>
        /// Wait for a text message to end.
        /// </summary>
        public async Task<string> ReadTextMessage()
        {
            if (socket.State != WebSocketState.Open)
            {
                return null;
            }

            // A positive ReadTimeout, in milliseconds, bounds the whole message rather than each
            // chunk, since every ReceiveAsync shares one token. Zero or less means no timeout.
            using (var cts = ReadTimeout > 0 ? new CancellationTokenSource(ReadTimeout) : new CancellationTokenSource())
            {
                var token = ReadTimeout > 0 ? cts.Token : CancellationToken.None;

                var buffer = new byte[8192];
                var builder = new StringBuilder();
                var decoder = Encoding.UTF8.GetDecoder();
                // Sized for the largest decode of one full buffer, so a single GetChars call
                // always fits.
                var chars = new char[Encoding.UTF8.GetMaxCharCount(buffer.Length)];

                try
                {
                    WebSocketReceiveResult result;
                    do
                    {
                        result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), token)
                                            .ConfigureAwait(false);

                        // A close frame from the peer completes the close handshake, and the read
                        // yields null.
                        if (result.MessageType == WebSocketMessageType.Close)
                        {
                            await Close().ConfigureAwait(false);
                            return null;
                        }

                        // The decoder keeps state between chunks, so a multibyte UTF-8 character
                        // split across chunks is joined before it is decoded.
                        int charCount = decoder.GetChars(buffer, 0, result.Count, chars, 0, result.EndOfMessage);
                        builder.Append(chars, 0, charCount);
                    } while (!result.EndOfMessage);
                }
                catch (OperationCanceledException)
                {
                    // Timeouts and socket errors also yield null, so null covers every case where
                    // no message was read.
                    return null;
                }
                catch (WebSocketException)
                {
                    return null;
                }

                return builder.ToString();
            }
        }

        /// <summary>
        /// Close the connection.
        /// </summary>
        public async Task Close()
        {
            try
            {
                // CloseAsync is attempted only in Open or CloseReceived; in any other state Close
                // does nothing, so calling it again after closing has no effect.
                if (socket.State == WebSocketState.Open || socket.State == WebSocketState.CloseReceived)
                {
                    await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None)
                                .ConfigureAwait(false);
                }
            }
            catch (WebSocketException)
            {
                // Ignore all WebSocket errors.
            }
        }
    }
}
