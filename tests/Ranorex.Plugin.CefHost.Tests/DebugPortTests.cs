/*
 * Serves a loopback HTTP server that answers the target list and version requests, with websocket
 * services playing a page's debugger endpoint. The first test lets the connector discover the
 * targets, checks that only the page with a websocket becomes an endpoint, and sends an evaluation
 * over it. The second test connects a tab connection directly to a service that closes the socket
 * on the first message and checks that the pending command ends as not connected. Each server is
 * stopped in a finally block.
 */
using System;
using System.Collections.Concurrent;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using WebSocketSharp.Server;
using Xunit;

namespace Ranorex.Plugin.CefHost.Tests
{
    /// <summary>
    /// The host's debugger client against a loopback stand-in of an application's debug port: the target list and
    /// version over HTTP, one page target whose websocket answers each command with its id (the result names the
    /// command and its parameters).
    /// </summary>
    public class DebugPortTests
    {
        /// <summary>
        /// Static, so every PageTarget instance the server creates records into the same queue, in
        /// the order commands arrive.
        /// </summary>
        static readonly ConcurrentQueue<string> Received = new ConcurrentQueue<string>();

        /// <summary>
        /// Echoing the id lets the client match the answer to its pending command, and the echoed
        /// method and params let the test see what was sent.
        /// </summary>
        sealed class PageTarget : WebSocketBehavior
        {
            protected override void OnMessage(MessageEventArgs e)
            {
                var command = JObject.Parse(e.Data);
                Received.Enqueue((string)command["method"]);
                Send(new JObject
                {
                    ["id"] = command["id"],
                    ["result"] = new JObject { ["method"] = command["method"], ["params"] = command["params"] }
                }.ToString());
            }
        }

        /// <summary>
        /// Closes the socket on the first message without answering, leaving the command pending.
        /// </summary>
        sealed class ClosingPageTarget : WebSocketBehavior
        {
            protected override void OnMessage(MessageEventArgs e)
            {
                Context.WebSocket.CloseAsync();
            }
        }

        /// <summary>
        /// Binding port 0 lets the system choose a free loopback port, which is read and then
        /// released so the HTTP server can bind it.
        /// </summary>
        internal static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        [Fact]
        public void TheClientReadsThePortsTargetsAndTalksToThePageOverItsWebsocket()
        {
            var port = FreePort();
            var server = new HttpServer(IPAddress.Loopback, port);
            // The page's websocket path matches the one the target list hands out.
            server.AddWebSocketService<PageTarget>("/devtools/page/T1");
            // Any GET other than /json/list, such as the version request, gets the version body.
            server.OnGet += (s, e) =>
            {
                // Only T1 carries a websocket debugger URL on this port; the worker target W1 has
                // none.
                var body = e.Request.RawUrl == "/json/list"
                    ? "[{\"id\":\"T1\",\"title\":\"Start\",\"type\":\"page\",\"url\":\"http://app/start\",\"webSocketDebuggerUrl\":\"ws://localhost:" + port + "/devtools/page/T1\"},"
                      + "{\"id\":\"W1\",\"title\":\"worker\",\"type\":\"service_worker\",\"url\":\"http://app/sw.js\"}]"
                    : "{\"Browser\":\"Chrome/120.0.6099.71\",\"Protocol-Version\":\"1.3\",\"User-Agent\":\"Mozilla/5.0 Electron/28.0.0\"}";
                e.Response.ContentType = "application/json";
                e.Response.WriteContent(Encoding.UTF8.GetBytes(body));
            };
            server.Start();
            try
            {
                var connector = new ChromeDebugProtocolClientConnector(
                    new HttpTabDiscovererFactory().CreateDiscoverer(port), new WebSocketClientFactory(), port);
                // Reads the list and version and opens the page's websocket; the assertions below
                // check what it set up.
                connector.UpdateTabEndpoints();

                // the target without a websocket is no endpoint; the page's websocket is open
                Assert.True(connector.ConnectionStartupResult.IsSuccess);
                Assert.Equal("Chrome/120.0.6099.71", connector.Version.Browser);
                var page = Assert.Single(connector.Endpoints);
                Assert.Equal("T1", page.Id);
                Assert.True(connector.HasOccupiedEndpoints());
                // Right after connecting, the client enables DOM first, then CSS.
                Assert.Equal(new[] { "DOM.enable", "CSS.enable" }, Received.Take(2));

                // The page's echo returns the Runtime.evaluate command with the expression as its
                // parameter.
                var result = page.Evaluate("document.title");
                Assert.True(result.IsSuccess);
                Assert.Equal("Runtime.evaluate", (string)result.Success["method"]);
                Assert.Equal("document.title", (string)result.Success["params"]["expression"]);

                connector.Dispose();
                // After Dispose no endpoint is occupied any more.
                Assert.False(connector.HasOccupiedEndpoints());
            }
            finally
            {
                // Stops the server even when an assertion fails, so the port and listener are
                // released.
                server.Stop();
            }
        }

        [Fact]
        public void ASentCommandEndsNotConnectedWhenThePageClosesTheSocketBeforeAnswering()
        {
            var port = FreePort();
            var server = new HttpServer(IPAddress.Loopback, port);
            server.AddWebSocketService<ClosingPageTarget>("/devtools/page/T2");
            server.Start();
            try
            {
                var connection = new WebSocketTabConnection("T2", new WebSocketSharpFactory().Create("ws://127.0.0.1:" + port + "/devtools/page/T2"));

                var response = connection.Send("Page.reload");

                // The ten-second bound makes a hanging command fail the test instead of blocking
                // it.
                Assert.True(response.Wait(TimeSpan.FromSeconds(10)));
                // A null error would make the comparison fail, so the result must carry
                // NotConnected.
                Assert.Equal(CefErrorType.NotConnected, response.Result.Error?.Error);
                connection.Dispose();
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
