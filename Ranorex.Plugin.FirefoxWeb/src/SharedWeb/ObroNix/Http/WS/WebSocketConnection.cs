using System;
using System.Net.WebSockets;
using System.Threading;
using System.Threading.Tasks;

namespace Ranorex.SharedWeb.ObroNix.Http.WS
{
    /// <summary>
    /// A wrapper around a web socket connection attached to a HTTP listener context.
    /// </summary>
    public sealed class WebSocketConnection
    {
        private readonly WebSocket socket;

        /// <summary>
        /// Read timeout in milliseconds (infinite with 0)
        /// </summary>
        public int ReadTimeout { get; set; }

        public ConnectionInfo Connection { get; }

        internal WebSocketConnection(WebSocket socket)
        {
            this.socket = socket;

            Connection = new ConnectionInfo(socket);
        }

        /// <summary>
        /// Post a message.
        /// </summary>
        /// <param name="message">Message to send</param>
        public async Task PostMessage(string message)
        {
            var data = System.Text.Encoding.UTF8.GetBytes(message ?? String.Empty);
            await socket.SendAsync(new ArraySegment<byte>(data), WebSocketMessageType.Text, true, CancellationToken.None).ConfigureAwait(false);
        }

        /// <summary>
        /// Try to read a text message.
        /// </summary>
        /// <returns>A task which will return message string on success, or null when connection is closed,
        /// timed outed or some other error occured.</returns>
        public async Task<string> ReadTextMessage()
        {
            if (socket.State != WebSocketState.Open) return null;

            // Create timeout task (or zero if timeout is infinity)
            using (var cts = ReadTimeout > 0 ? new CancellationTokenSource(ReadTimeout) : new CancellationTokenSource())
            {
                var token = ReadTimeout > 0 ? cts.Token : CancellationToken.None;
                var buffer = new byte[8192];
                var builder = new System.Text.StringBuilder();
                var decoder = System.Text.Encoding.UTF8.GetDecoder();

                try
                {
                    // Read from the socket in chunks as long the message remains fragmented
                    WebSocketReceiveResult result;
                    do
                    {
                        result = await socket.ReceiveAsync(new ArraySegment<byte>(buffer), token)
                            .ConfigureAwait(false);

                        if (result.MessageType == WebSocketMessageType.Close)
                        {
                            await Close().ConfigureAwait(false);
                            return null;
                        }

                        var chars = new char[decoder.GetCharCount(buffer, 0, result.Count, result.EndOfMessage)];
                        decoder.GetChars(buffer, 0, result.Count, chars, 0, result.EndOfMessage);
                        builder.Append(chars);
                    } while (!result.EndOfMessage);
                }
                catch (OperationCanceledException)
                {
                    // Error/Timeout
                    return null;
                }
                catch (WebSocketException)
                {
                    // Error/closed
                    return null;
                }

                return builder.ToString();
            }
        }

        /// <summary>
        /// Try cleanly close this connection.
        /// </summary>
        /// <returns>Task completing with closing of this connection.</returns>
        public async Task Close()
        {
            try
            {
                if (socket.State == WebSocketState.Open || socket.State == WebSocketState.CloseReceived)
                {
                    await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, String.Empty, CancellationToken.None).ConfigureAwait(false);
                }
            }
            // Ignore exceptions thrown by CloseAsync due to invalid state
            catch (WebSocketException) {}
        }

        public sealed class ConnectionInfo
        {
            private readonly WebSocket socket;

            internal ConnectionInfo(WebSocket socket)
            {
                this.socket = socket;
            }

            public bool Active => socket.State == WebSocketState.Open;
        }
    }
}
