using System;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Text;
using System.Threading;
using FpJson;
using Microsoft.Win32;
using Xunit;

namespace Ranorex.Plugin.ChromeMsgHost.Tests
{
    /// <summary>
    /// A message host's loop as its Main runs it (MsgService.Run with the host's notify handler and no WebSocket
    /// port), over pipes that stand for the browser's stdin and stdout. Main's first step, finding the browser
    /// through WMI, has no implementation under Mono. The Firefox host's tests share this file.
    /// </summary>
    public abstract class MessageHostLoop : IDisposable
    {
        protected readonly Type Service;
        protected readonly AnonymousPipeServerStream toHost = new AnonymousPipeServerStream(PipeDirection.Out);
        private readonly AnonymousPipeServerStream fromHost = new AnonymousPipeServerStream(PipeDirection.In);
        protected readonly Thread host;

        protected MessageHostLoop(string hostAssembly, string serviceName)
        {
            Service = Type.GetType("Ranorex.Plugin.ChromeWebPlugin.Service, " + hostAssembly);
            var hostIn = new AnonymousPipeClientStream(PipeDirection.In, toHost.ClientSafePipeHandle);
            var hostOut = new AnonymousPipeClientStream(PipeDirection.Out, fromHost.ClientSafePipeHandle);
            var notify = (MsgService.NotifyMsgDelegate)Delegate.CreateDelegate(typeof(MsgService.NotifyMsgDelegate),
                Service.GetMethod("OnNotifyMessage", BindingFlags.NonPublic | BindingFlags.Static));
            host = new Thread(() => MsgService.Run(serviceName, hostIn, hostOut, notify, 0)) { IsBackground = true };
            host.Start();
        }

        public void Dispose()
        {
            toHost.Dispose();
            fromHost.Dispose();
        }

        protected void Write(string json)
        {
            var bytes = Encoding.UTF8.GetBytes(json);
            toHost.Write(BitConverter.GetBytes(bytes.Length), 0, 4);
            toHost.Write(bytes, 0, bytes.Length);
            toHost.Flush();
        }

        protected JsonObject Read()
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

        protected void InitBackground()
        {
            // the host DOM keeps the message service of the last registration, so each test's host registers anew
            var registered = Service.GetField("registered", BindingFlags.NonPublic | BindingFlags.Static);
            registered.SetValue(null, false);
            Write("{\"notify\":\"init-background\"}");
            for (var i = 0; i < 100 && !(bool)registered.GetValue(null); i++)
                Thread.Sleep(50);
            Assert.True((bool)registered.GetValue(null));
        }

        /// <summary>
        /// The manifest that a worker registered under the current user's key, read as the browser reads it: it names
        /// the host as the key does and this host program beside it. The browser's own entries are left to the caller.
        /// </summary>
        protected JsonObject RegisteredManifest(string key)
        {
            string manifestPath;
            using (var entry = Registry.CurrentUser.OpenSubKey(key))
                manifestPath = (string)entry.GetValue(string.Empty);
            var manifest = JsonObject.FromString(File.ReadAllText(manifestPath));
            Assert.Equal(key.Substring(key.LastIndexOf('\\') + 1), manifest.GetString("name"));
            Assert.Equal("stdio", manifest.GetString("type"));
            Assert.Equal(Service.Assembly.Location, Path.Combine(Path.GetDirectoryName(manifestPath), manifest.GetString("path")));
            return manifest;
        }
    }
}
