/*
 * Runs the Firefox host's message loop. The plug-in side reaches the host DOM through FirefoxDom,
 * looked up by the browser's process id, so the test sets the host's browser id to its own
 * process. Requests from that DOM appear on the host's output and are answered with the matching
 * "_n". The WebSocket origin check is driven by calling its handler directly. Manifest
 * registration is checked by calling FirefoxUtil's install and uninstall.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading;
using FpJson;
using Ranorex.Plugin.ChromeMsgHost.Tests;
using Ranorex.Plugin.FirefoxIpc;
using Xunit;

namespace Ranorex.Plugin.FirefoxMsgHost.Tests
{
    public class MessageHostTests : MessageHostLoop
    {
        public MessageHostTests() : base("Ranorex.Plugin.FirefoxMsgHost", "FirefoxMsgHost")
        {
        }

        [Fact]
        public void InitBackgroundRegistersTheHostDomThatThePluginReachesOverIpc()
        {
            // the test process stands for the browser that started the host
            var browser = Process.GetCurrentProcess().Id;
            // Set before InitBackground, and GetFirefoxClientInterface below is asked with the
            // same id.
            Service.GetField("browserProcessId", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, browser);
            InitBackground();

            var dom = FirefoxDom.GetFirefoxClientInterface(browser);
            string rect = null;
            Exception error = null;
            var call = new Thread(() => { try { rect = dom.GetDocumentRect(1, 3, 5); } catch (Exception e) { error = e; } });
            call.Start();
            var request = Read();
            Assert.Equal("getDocumentRect", request.GetString("f"));
            // The tab and frame ids travel as named fields. The first argument, 1, is not checked
            // here.
            Assert.Equal(3, request.GetInt("tabid"));
            Assert.Equal(5, request.GetInt("frameid"));
            // The rect string in the reply is what GetDocumentRect returns, unchanged.
            Write("{\"_n\":" + (long)request.GetNumber("_n") + ",\"rect\":\"10,20,300,400\"}");
            Assert.True(call.Join(5000));
            Assert.Null(error);
            Assert.Equal("10,20,300,400", rect);
        }

        [Fact]
        public void WebSocketUpgradeIsTakenFromTheExtensionButNotFromAWebPage()
        {
            // the host's WebSocket server asks its handler with the request's Origin header (Mono's HttpListener has no
            // WebSocket upgrade, so the handler is asked here as the server asks it)
            var handler = Activator.CreateInstance(typeof(MsgService).GetNestedType("MsgHostWebSocketHandler", BindingFlags.NonPublic), MsgService.Instance);
            // CanAccept takes five arguments. Only the origin, third, is varied; the first two are
            // passed as null.
            var canAccept = handler.GetType().GetMethod("CanAccept");
            Func<string, bool> accepts = origin => (bool)canAccept.Invoke(handler, new object[] { null, null, origin, "127.0.0.1:8789", "/" });

            // An extension origin is accepted. A web page origin and a request with no Origin
            // header are refused.
            Assert.True(accepts("moz-extension://0b9d3f1c-5a7e-4b2e-9a41-2f6c1d8e7a55"));
            Assert.False(accepts("https://www.example.com"));
            Assert.False(accepts(null));
        }

        [Fact]
        public void WorkerRegistersTheManifestBesideThisHostForTheExtension()
        {
            var util = Type.GetType("Ranorex.Core.Instrumentation.Workers.FirefoxUtil, Ranorex.Core");
            var key = @"SOFTWARE\Mozilla\NativeMessagingHosts\" + util.GetField("MessageHostName", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // The same false flag is passed to InstallMsgHost and UninstallMsgHost.
            util.GetMethod("InstallMsgHost").Invoke(null, new object[] { false });
            try
            {
                var extensions = RegisteredManifest(key).Get<JsonArray>("allowed_extensions").Cast<object>();
                // allowed_extensions must hold exactly FirefoxUtil's ExtensionId.
                Assert.Equal(new[] { util.GetField("ExtensionId", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) }, extensions);
            }
            finally
            {
                util.GetMethod("UninstallMsgHost").Invoke(null, new object[] { false });
            }
        }
    }
}
