/*
 * Runs an HttpListener-based server that hands each plain request to RequestHandler and each
 * upgrade request to WebSocketHandler. Start opens the listener and launches the accept loop
 * without awaiting it. The loop passes each context to HandleContextAsync, also without awaiting,
 * so accepting goes on while earlier requests are processed. Stop clears the running flag and
 * stops the listener, which makes the pending accept throw and ends the loop. Handler failures
 * become bare 500 responses for plain requests and are swallowed for WebSocket sessions.
 */
using System;
using System.Net;
using System.Threading.Tasks;
using Ranorex.SharedWeb.ObroNix.Http.WS;

namespace Ranorex.SharedWeb.ObroNix.Http
{
    /// <summary>
    /// Basic HTTP Server.
    /// </summary>
    /// <remarks>
    /// <para>
    /// This class contains a basic experimental HTTP server. It calls
    /// a handler whenever a request is received.
    /// </para>
    /// </remarks>
    public sealed class HttpServer
    {
        private readonly HttpListener listener;
        /// <summary>
        /// Volatile because Stop writes it on the caller's thread while the accept loop may read it
        /// on another thread.
        /// </summary>
        private volatile bool running;

        /// <summary>
        /// Create a new server instance.
        /// </summary>
        /// <param name="address">The local IP address to listen to on.</param>
        /// <param name="port">The TCP port to listen to on.</param>
        public HttpServer(IPAddress address, int port)
        {
            // A null address binds to localhost. The prefix ends with a slash, as HttpListener
            // requires.
            var bindAddr = address == null ? "localhost" : address.ToString();
            this.listener = new HttpListener();
            this.listener.Prefixes.Add($"http://{bindAddr}:{port}/");
            this.Settings = new HttpServerSettings();
        }

        /// <summary>
        /// The server settings.
        /// </summary>
        public HttpServerSettings Settings { get; }

        /// <summary>
        /// The request handler.
        /// </summary>
        public IHttpRequestHandler RequestHandler { get; set; }

        /// <summary>
        /// The WebSocket handler.
        /// </summary>
        public IWebSocketConnectionHandler WebSocketHandler { get; set; }

        /// <summary>
        /// Start the server.
        /// </summary>
        public void Start()
        {
            listener.Start();
            running = true;

            // Not awaited: Start returns as soon as listening begins, and the loop runs until
            // Stop.
            AcceptLoopAsync();
        }

        /// <summary>
        /// Shut down a running server.
        /// </summary>
        public void Stop()
        {
            // The flag ends the loop after a context that was already received; stopping the
            // listener makes a pending accept throw, which ends it otherwise.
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
                    context = await listener.GetContextAsync().ConfigureAwait(false);
                }
                catch (Exception)
                {
                    // Listener was stopped or an unrecoverable error occurred.
                    break;
                }

                // Have the listener immediately available as soon as possible.
                HandleContextAsync(context);
            }
        }

        private async Task HandleContextAsync(HttpListenerContext context)
        {
            // Building the request reads the whole body into memory before plain and WebSocket
            // handling split.
            var request = new HttpRequest(context.Request);

            if (context.Request.IsWebSocketRequest)
            {
                await HandleWebSocketAsync(context, request).ConfigureAwait(false);
                return;
            }

            await HandlePlainRequestAsync(context, request).ConfigureAwait(false);
        }

        private async Task HandlePlainRequestAsync(HttpListenerContext context, HttpRequest request)
        {
            // The handler is read once into a local, so a reassignment during the request does not
            // switch handlers halfway.
            var handler = RequestHandler;
            if (handler == null)
            {
                context.Response.StatusCode = (int)HttpStatus.NotFound;
                context.Response.Close();
                return;
            }

            HttpResponse response;
            try
            {
                response = await handler.Handle(request).ConfigureAwait(false);
            }
            catch (Exception)
            {
                // A throwing handler yields a bare 500 with no body, and the exception goes no
                // further.
                context.Response.StatusCode = (int)HttpStatus.InternalServerError;
                context.Response.Close();
                return;
            }

            context.Response.StatusCode = (int)response.Status;
            if (!string.IsNullOrEmpty(Settings.ServerField))
            {
                context.Response.Headers["Server"] = Settings.ServerField;
            }
            // With null ContentData only the status and headers are sent; otherwise the length is
            // set before the body is written.
            if (response.ContentData != null)
            {
                context.Response.ContentType = response.ContentType;
                context.Response.ContentLength64 = response.ContentData.Length;
                await context.Response.OutputStream.WriteAsync(response.ContentData, 0, response.ContentData.Length)
                             .ConfigureAwait(false);
            }
            context.Response.Close();
        }

        private async Task HandleWebSocketAsync(HttpListenerContext context, HttpRequest request)
        {
            var handler = WebSocketHandler;
            if (handler == null)
            {
                // Upgrade requests are refused with 400 when no WebSocket handler is set.
                context.Response.StatusCode = (int)HttpStatus.BadRequest;
                context.Response.Close();
                return;
            }

            // AcceptWebSocketAsync completes the HTTP handshake.
            System.Net.WebSockets.HttpListenerWebSocketContext wsContext;
            try
            {
                wsContext = await context.AcceptWebSocketAsync(null).ConfigureAwait(false);
            }
            catch (Exception)
            {
                context.Response.StatusCode = (int)HttpStatus.InternalServerError;
                context.Response.Close();
                return;
            }

            // Origin and Host come from the request built before the handshake and are null when
            // the header is absent.
            var connection = new WebSocketConnection(wsContext.WebSocket);
            var origin = request.GetField("Origin");
            var host = request.GetField("Host");
            var localUrl = request.LocalUrl;

            // The handshake has already completed, so a rejected connection is closed through the
            // WebSocket instead of with an HTTP status.
            if (!handler.CanAccept(connection, request, origin, host, localUrl))
            {
                await connection.Close().ConfigureAwait(false);
                return;
            }

            try
            {
                // Session handler exceptions are swallowed, and the connection is not closed here.
                await handler.Handle(connection).ConfigureAwait(false);
            }
            catch (Exception)
            {
            }
        }
    }
}
