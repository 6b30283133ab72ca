using System;
using System.Net;
using System.Net.WebSockets;
using System.Threading.Tasks;

using Ranorex.SharedWeb.ObroNix.Http.WS;

namespace Ranorex.SharedWeb.ObroNix.Http
{
    /// <summary>
    /// A generic HTTP server.
    /// </summary>
    public sealed class HttpServer
    {
        private readonly HttpListener listener;

        private volatile bool running;

        /// <summary>
        /// Construct a new HTTP server with given network configuration.
        /// </summary>
        /// <param name="address">Address on which to accept connections.</param>
        /// <param name="port">Port on which to accept connections.</param>
        public HttpServer(IPAddress address, int port)
        {
            var a = address == null ? "localhost" : address.ToString();

            listener = new HttpListener();
            listener.Prefixes.Add($"http://{a}:{port}/");

            Settings = new HttpServerSettings();
        }

        /// <summary>
        /// Gets the configuration used for the server.
        /// </summary>
        public HttpServerSettings Settings { get; }

        public IHttpRequestHandler RequestHandler { get; set; }
        public IWebSocketConnectionHandler WebSocketHandler { get; set; }

        /// <summary>
        /// Start listening.
        /// </summary>
        public void Start()
        {
            listener.Start();
            // A concurrency barrier between the constructor and this memory update seems enough here
            running = true;
            AcceptLoopAsync();    // Fire and forget
        }

        /// <summary>
        /// Stop listening.
        /// </summary>
        public void Stop()
        {
            running = false;
            listener.Stop();
        }

        private async Task AcceptLoopAsync()
        {
            while (running)
            {
                HttpListenerContext context;
                try
                {
                    // Listener will start our own state machine (inside framework implementation) and await
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    // Assume listener terminated
                    break;
                }

                // Received context, lets do something with that.
                HandleContextAsync(context);
            }
        }

        private async Task HandleContextAsync(HttpListenerContext context)
        {
            // Wrap the request
            var httpRequest = new HttpRequest(context.Request);

            // Decide the type of request; close WebSocket requests must be also HTTP compatible
            if (context.Request.IsWebSocketRequest)
            {
                // Will handle most WebSocket handling and the first closing handshake.
                // After that is done, everything is closed.
                await HandleWebSocketAsync(context, httpRequest).ConfigureAwait(false);
            }
            else
            {
                await HandlePlainRequestAsync(context, httpRequest).ConfigureAwait(false);
            }
        }

        private async Task HandlePlainRequestAsync(HttpListenerContext context, HttpRequest request)
        {
            // No handler, no response
            var handler = RequestHandler;
            if (handler == null)
            {
                context.Response.StatusCode = 404;
                context.Response.Close();
                return;
            }

            HttpResponse response;
            try
            {
                // Pass somewhere - get the response back.
                response = await handler.Handle(request).ConfigureAwait(false);
            }
            catch (Exception)
            {
                context.Response.StatusCode = 500;
                context.Response.Close();
                return;
            }

            // Modify context
            context.Response.StatusCode = (int)response.Status;
            if (!String.IsNullOrEmpty(Settings.ServerField))
            {
                context.Response.Headers["Server"] = Settings.ServerField;
            }
            if (response.ContentData != null)
            {
                context.Response.ContentType = response.ContentType;
                context.Response.ContentLength64 = response.ContentData.Length;
                await context.Response.OutputStream.WriteAsync(response.ContentData, 0, response.ContentData.Length).ConfigureAwait(false);
            }

            context.Response.Close();
        }

        private async Task HandleWebSocketAsync(HttpListenerContext context, HttpRequest request)
        {
            // No handler, no response
            var handler = WebSocketHandler;
            if (handler == null)
            {
                context.Response.StatusCode = 400;
                context.Response.Close();
                return;
            }

            // Ask HTTP server to put the TCP connection to new state machine, treating it as a WebSocket connection.
            // If successful, we'll receive a new context.
            HttpListenerWebSocketContext wsContext;
            try
            {
                wsContext = await context.AcceptWebSocketAsync(null).ConfigureAwait(false);
            }
            catch (Exception)
            {
                context.Response.StatusCode = 500;
                context.Response.Close();
                return;
            }

            // Kick-off the WebSocket wrapper
            var wsConn = new WebSocketConnection(wsContext.WebSocket);

            // Query handling approval
            var origin = request.GetField("Origin");
            var host = request.GetField("Host");
            var url = request.LocalUrl;
            if (!handler.CanAccept(wsConn, request, origin, host, url))
            {
                await wsConn.Close().ConfigureAwait(false);
                return;
            }

            try
            {
                // Handle request
                await handler.Handle(wsConn).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // Failures of the handler are ignored
            }
        }
    }
}
