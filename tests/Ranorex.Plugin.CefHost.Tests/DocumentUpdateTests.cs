/*
 * A loopback WebSocket server plays a browser page target whose second DOM.getDocument answer is
 * an error, and the test checks that the client still gets a root node after that failure. The
 * client fetches the root once, the test then broadcasts DOM.documentUpdated, and the client's own
 * refetch after that notification gets the error. The root is then asked for again. The static
 * request counter is shared by every session of the service and is read by the test thread.
 */
using System;
using System.Net;
using System.Threading;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using WebSocketSharp.Server;
using Xunit;

namespace Ranorex.Plugin.CefHost.Tests
{
    /// <summary>
    /// The debugger client's document against a loopback page target whose second DOM.getDocument answer is an
    /// error; the test pushes the browser's DOM.documentUpdated notification.
    /// </summary>
    public class DocumentUpdateTests
    {
        /// <summary>
        /// Counts only DOM.getDocument commands. It is static because the server makes each
        /// session's behaviour object itself, and the test has no reference to those objects.
        /// </summary>
        static int documentRequests;

        sealed class ReloadingPageTarget : WebSocketBehavior
        {
            protected override void OnMessage(MessageEventArgs e)
            {
                var command = JObject.Parse(e.Data);
                var answer = new JObject { ["id"] = command["id"] };
                // Every other method gets an empty result. Interlocked.Increment returns the new
                // count, so the first request (count 1) gets the root, the second gets the error,
                // and the third and later get the root again.
                if ((string)command["method"] != "DOM.getDocument")
                    answer["result"] = new JObject();
                else if (Interlocked.Increment(ref documentRequests) == 2)
                    answer["error"] = new JObject { ["code"] = -32000, ["message"] = "Document is not ready" };
                else
                    answer["result"] = JObject.Parse("{\"root\":{\"nodeId\":1,\"nodeType\":9,\"nodeName\":\"#document\",\"nodeValue\":\"\",\"childNodeCount\":0}}");
                Send(answer.ToString());
            }
        }

        [Fact]
        public void TheRootIsFetchedAgainWhenTheFetchAfterADocumentUpdateFailed()
        {
            var port = DebugPortTests.FreePort();
            var server = new HttpServer(IPAddress.Loopback, port);
            server.AddWebSocketService<ReloadingPageTarget>("/devtools/page/T3");
            server.Start();
            try
            {
                var client = new ChromeDebugProtocolClient(new TabPage { Id = "T3", WebSocketDebuggerUrl = "ws://localhost:" + port + "/devtools/page/T3" });
                Assert.NotNull(client.GetRootNode());

                server.WebSocketServices["/devtools/page/T3"].Sessions.Broadcast("{\"method\":\"DOM.documentUpdated\",\"params\":{}}");
                // The first request came from GetRootNode above. Reaching a count of 2 shows the
                // client refetched on its own after the notification, and that this refetch
                // failed.
                Assert.True(SpinWait.SpinUntil(() => documentRequests == 2, TimeSpan.FromSeconds(10)));

                // A root node can only come from a third request here, which is the refetch the
                // test name describes.
                Assert.NotNull(client.GetRootNode());
                client.Dispose();
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
