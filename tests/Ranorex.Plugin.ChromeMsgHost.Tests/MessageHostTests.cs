using System;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Text;
using System.Threading;
using FpJson;
using Ranorex.Core;
using Xunit;

namespace Ranorex.Plugin.ChromeMsgHost.Tests
{
    /// <summary>
    /// The message host's loop as its Main runs it (MsgService.Run with the host's notify handler and no WebSocket
    /// port), over pipes that stand for the browser's stdin and stdout. Main's first step, finding the browser
    /// through WMI, has no implementation under Mono.
    /// </summary>
    public class MessageHostTests : IDisposable
    {
        private static readonly Type Service = Type.GetType("Ranorex.Plugin.ChromeWebPlugin.Service, Ranorex.Plugin.ChromeMsgHost");

        private readonly AnonymousPipeServerStream toHost = new AnonymousPipeServerStream(PipeDirection.Out);
        private readonly AnonymousPipeServerStream fromHost = new AnonymousPipeServerStream(PipeDirection.In);
        private readonly Thread host;

        public MessageHostTests()
        {
            var hostIn = new AnonymousPipeClientStream(PipeDirection.In, toHost.ClientSafePipeHandle);
            var hostOut = new AnonymousPipeClientStream(PipeDirection.Out, fromHost.ClientSafePipeHandle);
            var notify = (MsgService.NotifyMsgDelegate)Delegate.CreateDelegate(typeof(MsgService.NotifyMsgDelegate),
                Service.GetMethod("OnNotifyMessage", BindingFlags.NonPublic | BindingFlags.Static));
            host = new Thread(() => MsgService.Run("ChromeMsgHost", hostIn, hostOut, notify, 0)) { IsBackground = true };
            host.Start();
        }

        public void Dispose()
        {
            toHost.Dispose();
            fromHost.Dispose();
        }

        private void Write(string json)
        {
            var bytes = Encoding.UTF8.GetBytes(json);
            toHost.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
            toHost.Write(bytes, 0, bytes.Length);
            toHost.Flush();
        }

        private JsonObject Read()
        {
            var length = new byte[4];
            ReadExactly(length);
            var message = new byte[BitConverter.ToInt32(length, 0)];
            ReadExactly(message);
            return JsonObject.FromString(Encoding.UTF8.GetString(message));
        }

        private void ReadExactly(byte[] buffer)
        {
            for (var read = 0; read < buffer.Length; )
                read += fromHost.Read(buffer, read, buffer.Length - read);
        }

        [Fact]
        public void InitBackgroundRegistersTheHostDomWhoseCallsGoOverStdio()
        {
            Write("{\"notify\":\"init-background\"}");
            var registered = Service.GetField("registered", BindingFlags.NonPublic | BindingFlags.Static);
            for (var i = 0; i < 100 && !(bool)registered.GetValue(null); i++)
                Thread.Sleep(50);
            Assert.True((bool)registered.GetValue(null));

            var dom = new ChromeHostDom();
            Exception error = null;
            var call = new Thread(() => { try { dom.SelectTab(3, 7); } catch (Exception e) { error = e; } });
            call.Start();
            var request = Read();
            Assert.Equal("selectTab", request.GetString("f"));
            Assert.Equal(7, (int)request.GetNumber("arg0"));
            Write("{\"_n\":" + (long)request.GetNumber("_n") + "}");
            Assert.True(call.Join(5000));
            Assert.Null(error);

            call = new Thread(() => { try { dom.SelectTab(3, 8); } catch (Exception e) { error = e; } });
            call.Start();
            request = Read();
            Write("{\"_n\":" + (long)request.GetNumber("_n") + ",\"err\":\"no such tab\"}");
            Assert.True(call.Join(5000));
            Assert.IsType<RanorexException>(error);
            Assert.Contains("no such tab", error.Message);
        }

        [Fact]
        public void MessageShorterThanItsLengthEndsTheHost()
        {
            toHost.Write(BitConverter.GetBytes(100), 0, 4);
            toHost.Write(Encoding.UTF8.GetBytes("{\"_n\":0}"), 0, 8);
            toHost.Flush();
            toHost.Dispose();
            Assert.True(host.Join(5000));
        }
    }
}
