/*
 * Runs the Chrome host's message loop and plays the browser against it. A ChromeHostDom call made
 * on another thread shows up as a request on the host's output. The test replies with the same
 * "_n", which either completes the call or fails it. Other tests feed the length prefix in pieces
 * or cut the message short, and check the native messaging manifest that the Ranorex.Core worker
 * writes under the current user's registry key.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using FpJson;
using Microsoft.Win32;
using Ranorex.Core;
using Xunit;

namespace Ranorex.Plugin.ChromeMsgHost.Tests
{
    public class MessageHostTests : MessageHostLoop
    {
        public MessageHostTests() : base("Ranorex.Plugin.ChromeMsgHost", "ChromeMsgHost")
        {
        }

        [Fact]
        public void InitBackgroundRegistersTheHostDomWhoseCallsGoOverStdio()
        {
            InitBackground();

            var dom = new ChromeHostDom();
            Exception error = null;
            // SelectTab blocks until its reply arrives, so it runs on its own thread while this
            // thread answers. Any exception is kept and checked after Join.
            var call = new Thread(() => { try { dom.SelectTab(3, 7); } catch (Exception e) { error = e; } });
            call.Start();
            var request = Read();
            Assert.Equal("selectTab", request.GetString("f"));
            // The second argument, 7, is the one sent as arg0.
            Assert.Equal(7, (int)request.GetNumber("arg0"));
            // Echoing the request's "_n" is how the host pairs the reply with the waiting call.
            Write("{\"_n\":" + (long)request.GetNumber("_n") + "}");
            Assert.True(call.Join(5000));
            Assert.Null(error);

            call = new Thread(() => { try { dom.SelectTab(3, 8); } catch (Exception e) { error = e; } });
            call.Start();
            request = Read();
            // A reply carrying "err" makes the call throw a RanorexException whose message
            // contains that text.
            Write("{\"_n\":" + (long)request.GetNumber("_n") + ",\"err\":\"no such tab\"}");
            Assert.True(call.Join(5000));
            Assert.IsType<RanorexException>(error);
            Assert.Contains("no such tab", error.Message);
        }

        [Fact]
        public void ReplyWhoseLengthArrivesInTwoReadsIsTakenWhole()
        {
            InitBackground();

            var dom = new ChromeHostDom();
            Exception error = null;
            var call = new Thread(() => { try { dom.SelectTab(3, 7); } catch (Exception e) { error = e; } });
            call.Start();
            var request = Read();
            var reply = Encoding.UTF8.GetBytes("{\"_n\":" + (long)request.GetNumber("_n") + "}");
            var length = BitConverter.GetBytes(reply.Length);
            // Only two of the four length bytes are sent, then the test pauses. The host's first
            // read therefore comes back short, and the call completes only if the host keeps
            // reading until all four length bytes arrive.
            toHost.Write(length, 0, 2);
            toHost.Flush();
            Thread.Sleep(200);
            toHost.Write(length, 2, 2);
            toHost.Write(reply, 0, reply.Length);
            toHost.Flush();
            Assert.True(call.Join(5000));
            Assert.Null(error);
        }

        [Fact]
        public void MessageShorterThanItsLengthEndsTheHost()
        {
            // The prefix announces 100 bytes, but only 8 follow before the pipe is closed. The
            // host thread must then leave its loop instead of waiting for ever.
            toHost.Write(BitConverter.GetBytes(100), 0, 4);
            toHost.Write(Encoding.UTF8.GetBytes("{\"_n\":0}"), 0, 8);
            toHost.Flush();
            toHost.Dispose();
            Assert.True(host.Join(5000));
        }

        [Fact]
        public void WorkersRegisterTheManifestBesideThisHostForTheExtension()
        {
            var worker = Type.GetType("Ranorex.Controls.Instrumentation.Workers.ChromiumBasedWorker, Ranorex.Core");
            var util = Type.GetType("Ranorex.Controls.Instrumentation.Workers.ChromiumBasedBrowserUtil, Ranorex.Core");
            // The key name ends in the worker's MessageHostName, which RegisteredManifest checks
            // against the manifest's "name".
            var key = @"SOFTWARE\Google\Chrome\NativeMessagingHosts\" + worker.GetField("MessageHostName", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            var entry = new object[] { RegistryHive.CurrentUser, RegistryView.Default, key };
            // The registry helper reports success with true.
            Assert.True((bool)util.GetMethod("CreateOrUpdateMsgHostRegistryEntry", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, entry));
            try
            {
                var origins = RegisteredManifest(key).Get<JsonArray>("allowed_origins").Cast<object>();
                var extension = worker.GetField("ChromeExtensionID", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                // The manifest must allow exactly one origin: the worker's extension ID in
                // chrome-extension form, with a trailing slash.
                Assert.Equal(new object[] { "chrome-extension://" + extension + "/" }, origins);
            }
            finally
            {
                // Runs in finally so the registry entry is removed even when an assertion fails.
                util.GetMethod("DeleteMsgHostRegistryEntry", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, entry);
            }
        }
    }
}
