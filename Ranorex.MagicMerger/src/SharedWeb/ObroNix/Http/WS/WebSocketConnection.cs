using System;
using System.Linq;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace Ranorex.SharedWeb.ObroNix.Http.WS {
  /// <summary>
  /// A WebSocket connection.
  /// </summary>
  public sealed class WebSocketConnection {
    readonly WebSocket socket;

    internal WebSocketConnection(WebSocket socket) {
      this.socket = socket;

      Connection = new ConnectionInfo(socket);
    }

    /// <summary>
    /// Gets or sets the read timeout in milliseconds.
    /// </summary>
    public int ReadTimeout { get; set; }

    /// <summary>Gets connection information.</summary>
    public ConnectionInfo Connection { get; }

    /// <summary>
    /// Posts the message as text to the client.
    /// </summary>
    /// <param name="message">The message to send.</param>
    /// <returns>A task that completes when the message has been send to completion.</returns>
    public async Task PostMessage(string message) {
      // A null message is sent as an empty text frame.
      var buffer = Encoding.UTF8.GetBytes(message ?? string.Empty);
      await socket.SendAsync(new ArraySegment<byte>(buffer), WebSocketMessageType.Text, true, CancellationToken.None).ConfigureAwait(false);
    }

    /// <summary>
    /// Waits for a message to arrive and return it as text.
    /// </summary>
    /// <returns>
    /// A task that completes with the incoming message, when a message arrives. Or <c>null</c> when the read timed out or the client closed the connection.
    /// </returns>
    public async Task<string> ReadTextMessage() {
      // Once closed or closing, reads return null at once instead of throwing.
      if(socket.State != WebSocketState.Open)
        return null;

      // Zero or a negative value means no timeout; the source is still created so the using block
      // stays uniform.
      using(var cts = ReadTimeout > 0 ? new CancellationTokenSource(ReadTimeout) : new CancellationTokenSource()) {
        var cancellationToken = ReadTimeout > 0 ? cts.Token : CancellationToken.None;
        var buffer = new byte[8192];

        var sb = new StringBuilder();
        var decoder = Encoding.UTF8.GetDecoder();
        var chars = new char[Encoding.UTF8.GetMaxCharCount(buffer.Length)];
        try {
          WebSocketReceiveResult response;
          do {
            response =
              await socket
                .ReceiveAsync(new ArraySegment<byte>(buffer), cancellationToken)
                .ConfigureAwait(false);

            if(response.MessageType == WebSocketMessageType.Close) {
              // A close frame from the client is answered so the closing handshake completes.
              await Close().ConfigureAwait(false);
              return null;
            }

            // A stateful decoder carries a multi-byte character split across two receives over
            // to the next fragment.
            var charCount = decoder.GetChars(buffer, 0, response.Count, chars, 0, response.EndOfMessage);
            sb.Append(chars, 0, charCount);
          } while(!response.EndOfMessage);
        } catch(OperationCanceledException) {
          // A timeout and a transport failure both report null, the same as a closed connection.
          return null;
        } catch(WebSocketException) {
          return null;
        }
        return sb.ToString();
      }
    }

    /// <summary>
    /// Closes this connection, if it is still open.
    /// </summary>
    /// <returns>A task that completes when the connection is closed.</returns>
    public async Task Close() {
      try {
        // CloseAsync is only valid in these two states; in any other state the call does nothing.
        if(socket.State == WebSocketState.Open || socket.State == WebSocketState.CloseReceived)
          await socket.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty, CancellationToken.None).ConfigureAwait(false);
      } catch(WebSocketException) {
      }
    }

    /// <summary>
    /// Contains connection information.
    /// </summary>
    public sealed class ConnectionInfo {
      readonly WebSocket socket;

      internal ConnectionInfo(WebSocket socket) {
        this.socket = socket;
      }

      /// <summary>
      /// Gets value indicating whether the connection is active.
      /// </summary>
      public bool Active => socket.State == WebSocketState.Open;
    }
  }
}
