/*
 * Wraps each new websocket-sharp WebSocket in an IWebSocket adapter whose members forward directly
 * to it, so tab connections can be given any other IWebSocket. Create only builds the socket for
 * the URL, and no connection is made until Connect is called. Event subscriptions pass through to
 * the wrapped socket, so handlers are attached to it and run whenever it raises them.
 */
using System;
using WebSocketSharp;

namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// Creates the tabs' websockets on websocket-sharp.
    /// </summary>
    internal sealed class WebSocketSharpFactory
    {
        public IWebSocket Create(string url)
        {
            return new SharpWebSocket(new WebSocket(url));
        }

        private sealed class SharpWebSocket : IWebSocket
        {
            private readonly WebSocket webSocket;

            public SharpWebSocket(WebSocket webSocket)
            {
                this.webSocket = webSocket;
            }

            /// <summary>
            /// Add and remove go straight to the wrapped socket, so a handler removed here is
            /// removed there too.
            /// </summary>
            public event EventHandler<MessageEventArgs> OnMessage
            {
                add { webSocket.OnMessage += value; }
                remove { webSocket.OnMessage -= value; }
            }

            public event EventHandler OnOpen
            {
                add { webSocket.OnOpen += value; }
                remove { webSocket.OnOpen -= value; }
            }

            public event EventHandler<ErrorEventArgs> OnError
            {
                add { webSocket.OnError += value; }
                remove { webSocket.OnError -= value; }
            }

            public event EventHandler<CloseEventArgs> OnClose
            {
                add { webSocket.OnClose += value; }
                remove { webSocket.OnClose -= value; }
            }

            public bool IsAlive => webSocket.IsAlive;

            public WebSocketState ReadyState => webSocket.ReadyState;

            public void Connect() => webSocket.Connect();

            public void Send(string data) => webSocket.Send(data);

            public void Close() => webSocket.Close();
        }
    }
}
