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
            Service.GetField("browserProcessId", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, browser);
            InitBackground();

            var dom = FirefoxDom.GetFirefoxClientInterface(browser);
            string rect = null;
            Exception error = null;
            var call = new Thread(() => { try { rect = dom.GetDocumentRect(1, 3, 5); } catch (Exception e) { error = e; } });
            call.Start();
            var request = Read();
            Assert.Equal("getDocumentRect", request.GetString("f"));
            Assert.Equal(3, request.GetInt("tabid"));
            Assert.Equal(5, request.GetInt("frameid"));
            Write("{\"_n\":" + (long)request.GetNumber("_n") + ",\"rect\":\"10,20,300,400\"}");
            Assert.True(call.Join(5000));
            Assert.Null(error);
            Assert.Equal("10,20,300,400", rect);
        }

        [Fact]
        public void WorkerRegistersTheManifestBesideThisHostForTheExtension()
        {
            var util = Type.GetType("Ranorex.Core.Instrumentation.Workers.FirefoxUtil, Ranorex.Core");
            var key = @"SOFTWARE\Mozilla\NativeMessagingHosts\" + util.GetField("MessageHostName", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            util.GetMethod("InstallMsgHost").Invoke(null, new object[] { false });
            try
            {
                var extensions = RegisteredManifest(key).Get<JsonArray>("allowed_extensions").Cast<object>();
                Assert.Equal(new[] { util.GetField("ExtensionId", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null) }, extensions);
            }
            finally
            {
                util.GetMethod("UninstallMsgHost").Invoke(null, new object[] { false });
            }
        }
    }
}
