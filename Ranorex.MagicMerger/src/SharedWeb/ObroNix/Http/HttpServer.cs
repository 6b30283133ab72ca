using System;
using System.Net;
using System.Threading.Tasks;
using Ranorex.SharedWeb.ObroNix.Http.WS;

namespace Ranorex.SharedWeb.ObroNix.Http {
  /// <summary>
  /// Server to listen for incoming HTTP or WebSocket connections.
  /// </summary>
  public sealed class HttpServer {
    readonly HttpListener listener;
    /// <summary>
    /// Volatile because Stop writes it on the caller's thread while the accept loop reads it on a
    /// pool thread.
    /// </summary>
    volatile bool running;

    /// <summary>
    /// Initializes a new instance of the <see cref="HttpServer"/> class.
    /// </summary>
    /// <param name="address">The address to listen on. When <c>null</c>, localhost is used.</param>
    /// <param name="port">The port to listen on.</param>
    public HttpServer(IPAddress address, int port) {
      var adr = address == null ? "localhost" : address.ToString();
      listener = new HttpListener();
      listener.Prefixes.Add($"http://{adr}:{port}/");

      Settings = new HttpServerSettings();
    }

    /// <summary>Gets the server settings.</summary>
    public HttpServerSettings Settings { get; }
    /// <summary>Gets or sets the request handler to handle incoming requests.</summary>
    public IHttpRequestHandler RequestHandler { get; set; }
    /// <summary>Gets or sets the WebSocket handler to handle WebSocket connections.</summary>
    public IWebSocketConnectionHandler WebSocketHandler { get; set; }

    /// <summary>
    /// Starts this instance.
    /// This method returns after the server has started.
    /// </summary>
    public void Start() {
      listener.Start();

      running = true;
      // Not awaited: Start returns once the listener is running while the loop continues in the
      // background.
      this.AcceptLoopAsync();
    }

    /// <summary>
    /// Stops this instance.
    /// This method returns after the server has completely shut down.
    /// </summary>
    public void Stop() {
      // Clearing the flag first lets the loop end, and stopping the listener makes the pending
      // GetContextAsync throw, which breaks the loop.
      running = false;
      listener.Stop();
    }

    // The accept loop runs in a separate task to accept incoming requests
    async Task AcceptLoopAsync() {
      while(running)
        // Implementation note: Accept the request. Handling is done in a separate task so we don't block the server accept-loop.
        // The InputStream needs at some point to be completely disposed of or the connection is not closed
        try {
#pragma warning disable CC0022 // Should dispose object
          // Handled in HandleContextAsync
          var context = await listener.GetContextAsync().ConfigureAwait(false);
#pragma warning restore CC0022 // Should dispose object
          // Not awaited so a slow handler does not delay accepting the next connection; errors
          // inside are caught per request.
          this.HandleContextAsync(context);
        } catch(Exception) {
          // Any accept failure ends the loop for good, including the expected one raised by Stop.
          break;
        }
    }

    async Task HandleContextAsync(HttpListenerContext context) {
      // The body is read here, before dispatching, so WebSocket and plain requests both see the
      // same parsed request.
      var request = new HttpRequest(context.Request);

      if(context.Request.IsWebSocketRequest) {
        await this.HandleWebSocketAsync(context, request).ConfigureAwait(false);
        return;
      }

      await this.HandlePlainRequestAsync(context, request).ConfigureAwait(false);
    }

    async Task HandlePlainRequestAsync(HttpListenerContext context, HttpRequest request) {
      var handler = RequestHandler;
      if(handler == null) {
        // Without a handler every plain request gets 404 instead of hanging open.
        context.Response.StatusCode = (int)HttpStatus.NotFound;
        context.Response.Close();
        return;
      }

      HttpResponse response;
      try {
        response = await handler.Handle(request).ConfigureAwait(false);
      } catch(Exception) {
        // Handler exceptions become a 500 and never escape to the unobserved task.
        context.Response.StatusCode = (int)HttpStatus.InternalServerError;
        context.Response.Close();
        return;
      }

      context.Response.StatusCode = (int)response.Status;
      // The Server header is sent only when a non-empty name is configured.
      if(!string.IsNullOrEmpty(Settings.ServerField))
        context.Response.Headers["Server"] = Settings.ServerField;

      // Null content sends status and headers only; the length is set before writing so the
      // response is not chunked.
      if(response.ContentData != null) {
        context.Response.ContentType = response.ContentType;
        context.Response.ContentLength64 = response.ContentData.Length;
        await context.Response.OutputStream.WriteAsync(response.ContentData, offset: 0, count: response.ContentData.Length).ConfigureAwait(false);
      }
      // Closing here finishes the response and frees the connection in every path that gets this
      // far.
      context.Response.Close();
    }

    async Task HandleWebSocketAsync(HttpListenerContext context, HttpRequest request) {
      var handler = WebSocketHandler;
      if(handler == null) {
        // WebSocket upgrades are refused with 400 when no WebSocket handler is registered.
        context.Response.StatusCode = (int)HttpStatus.BadRequest;
        context.Response.Close();
        return;
      }

      HttpListenerWebSocketContext wsContext;
      try {
        // Passing null accepts without negotiating a subprotocol.
        wsContext = await context.AcceptWebSocketAsync(null).ConfigureAwait(false);
      } catch(Exception) {
        context.Response.StatusCode = (int)HttpStatus.InternalServerError;
        context.Response.Close();
        return;
      }

      var connection = new WebSocketConnection(wsContext.WebSocket);

      var origin  = request.GetField("Origin");
      var host    = request.GetField("Host");
      var local   = request.LocalUrl;
      // The handshake is already complete, so a refused connection is closed as a WebSocket rather
      // than answered with an HTTP status.
      if(!handler.CanAccept(connection, request, origin, host, local)) {
        await connection.Close().ConfigureAwait(false);
        return;
      }

      try {
        // Exceptions from the connection handler are discarded so they cannot end the task
        // unobserved.
        await handler.Handle(connection).ConfigureAwait(false);
      } catch(Exception) {
      }
    }
  }
}
