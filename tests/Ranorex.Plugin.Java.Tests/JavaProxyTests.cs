using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text;
using System.Threading;
using Ranorex.Core;
using Xunit;

namespace Ranorex.Plugin.Java.Tests
{
    /// <summary>
    /// The Java plug-in reaches the agent inside the JVM over loopback TCP (JavaProxy). The agent jar is not in the tree;
    /// these tests answer the proxy's requests from a listener on the port the proxy derives from the process id.
    /// </summary>
    public class JavaProxyTests
    {
        static readonly byte[] Magic = { 0x42, 0x11, 0x39, 0xa5 };

        /// <summary>A listener on 127.0.0.1 that answers each request with the reply the test gives for its function byte.</summary>
        sealed class Agent : IDisposable
        {
            readonly TcpListener listener;
            readonly Thread thread;
            public readonly List<byte[]> Requests = new List<byte[]>();
            public int Pid { get; }

            public Agent(Func<int, byte[]> reply)
            {
                var random = new Random();
                while (true)
                {
                    // the proxy's first port for a process id below 40000 is 10000 + pid
                    var port = random.Next(20000, 49999);
                    try
                    {
                        listener = new TcpListener(IPAddress.Loopback, port);
                        listener.Start();
                        Pid = port - 10000;
                        break;
                    }
                    catch (SocketException) { }
                }
                thread = new Thread(() =>
                {
                    try
                    {
                        using (var client = listener.AcceptTcpClient())
                        using (var stream = client.GetStream())
                        {
                            while (true)
                            {
                                var request = ReadRequest(stream);
                                if (request == null)
                                    return;
                                lock (Requests)
                                    Requests.Add(request);
                                var answer = reply(request[4]);
                                stream.Write(answer, 0, answer.Length);
                            }
                        }
                    }
                    catch (Exception) { }
                }) { IsBackground = true };
                thread.Start();
            }

            static byte[] ReadRequest(NetworkStream stream)
            {
                var buffer = new byte[4096];
                var count = stream.Read(buffer, 0, buffer.Length);
                return count <= 0 ? null : buffer.Take(count).ToArray();
            }

            public void Dispose()
            {
                listener.Stop();
            }
        }

        static byte[] Reply(byte status, params byte[][] fields)
        {
            var ms = new MemoryStream();
            ms.Write(Magic, 0, 4);
            ms.WriteByte(status);
            ms.WriteByte((byte)(fields.Length >> 8));
            ms.WriteByte((byte)fields.Length);
            foreach (var f in fields)
                ms.Write(f, 0, f.Length);
            return ms.ToArray();
        }

        static byte[] Str(string s)
        {
            var b = Encoding.UTF8.GetBytes(s);
            return new byte[] { 4, (byte)(b.Length >> 24), (byte)(b.Length >> 16), (byte)(b.Length >> 8), (byte)b.Length }.Concat(b).ToArray();
        }

        static byte[] Id(long id)
        {
            return new byte[] { 3 }.Concat(Enumerable.Reverse(BitConverter.GetBytes(id))).ToArray();
        }

        const int Ping = 1, GetWindow = 3, Invoke = 13;

        /// <summary>
        /// The proxy connected to the agent as <c>JavaProxy.Create</c> makes it. Mono refuses the boolean linger option
        /// that the proxy's stream setup sets first (see <see cref="UnderMonoTheProxySetupStopsAtTheLingerOption"/>), so
        /// on Mono the connected proxy gets the fields that setup gives it; on .NET it comes from Create.
        /// </summary>
        static JavaProxy Connect(Agent agent)
        {
            if (Type.GetType("Mono.Runtime") == null)
                return JavaProxy.Create(agent.Pid);
            var tcp = new TcpClient();
            tcp.Connect(IPAddress.Loopback, 10000 + agent.Pid);
            var proxy = (JavaProxy)FormatterServices.GetUninitializedObject(typeof(JavaProxy));
            var fresh = new Dictionary<string, object>
            {
                { "tcpClient", tcp }, { "stream", tcp.GetStream() }, { "targetProcessId", agent.Pid },
                { "RanorexMagic", Magic }, { "commLock", new object() }, { "unused", new byte[8192] },
                { "<TypeCache>k__BackingField", new JavaClassTypeCache() },
            };
            foreach (var field in fresh)
                typeof(JavaProxy).GetField(field.Key, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(proxy, field.Value);
            return proxy;
        }

        [Fact]
        public void UnderMonoTheProxySetupStopsAtTheLingerOption()
        {
            if (Type.GetType("Mono.Runtime") == null)
                return;
            using (var agent = new Agent(func => Reply(0)))
            {
                // an agent listens, but the proxy cannot be set up: the window rule sees no Java process
                Assert.Null(JavaProxy.Create(agent.Pid));
            }
        }

        [Fact]
        public void TheWindowRulesCallsReachTheAgentAndItsObjectsAnswerMethodCalls()
        {
            using (var agent = new Agent(func =>
                func == GetWindow ? Reply(0, Id(42), Str("javax.swing.JFrame"), Str("java.awt.Frame"), Str("java.awt.Window"))
                : func == Invoke ? Reply(0, Str("Main – ü"))
                : Reply(0)))
            {
                // JavaWindowRule: proxy of the window's process, then the AWT window for the native handle
                var proxy = Connect(agent);
                Assert.NotNull(proxy);
                var window = proxy.InvokeGetAwtWindow(0x1234, out var clazzes);

                Assert.Equal(42, window.ObjectId);
                Assert.Equal(new[] { "javax.swing.JFrame", "java.awt.Frame", "java.awt.Window" }, clazzes);
                Assert.Equal("Main – ü", window.InvokeMethod("getTitle")[0]);

                // requests: magic, function, argument count, then the fields (the handle as int, the object id, the name)
                var requests = agent.Requests.SkipWhile(r => r[4] == Ping).ToList();
                Assert.Equal(new byte[] { 0x42, 0x11, 0x39, 0xa5, GetWindow, 0, 1, 2, 0, 0, 0x12, 0x34 }, requests[0]);
                Assert.Equal(new byte[] { 0x42, 0x11, 0x39, 0xa5, Invoke, 0, 2 }.Concat(Id(42)).Concat(Str("getTitle")), requests[1]);
            }
        }

        [Fact]
        public void OrdinarySwtRowsCellsAndTreeItemsAreEnabled()
        {
            // the SWT agent answers getGrayed with false, as for any item without a grayed check box
            using (var agent = new Agent(func => func == Invoke + 0x40 ? Reply(0, new byte[] { 1, 0 }) : Reply(0)))
            {
                var proxy = Connect(agent);
                var item = new JavaObjectWrapper(proxy, JavaTech.Swt, 7);
                var clazzes = new[] { "org.eclipse.swt.widgets.TableItem" };

                using (FlavorElement.__ForTestingOnly__DisableFlavorCheck())
                {
                    Assert.True(new SwtTableRowFlavorElement(item, clazzes, null, null, null, 0).Enabled);
                    Assert.True(new SwtTableCellFlavorElement(item, clazzes, null, null, null, 1).Enabled);
                    Assert.True(new SwtTreeItemFlavorElement(item, clazzes, null, null, null, 0).Enabled);
                    Assert.True(new SwtTreeCellFlavorElement(item, clazzes, null, null, null, 1).Enabled);
                }
            }
        }

        [Fact]
        public void AJavaExceptionOfTheAgentIsThrownWithItsMessage()
        {
            using (var agent = new Agent(func => func == Invoke ? Reply(1, Str("java.lang.NoSuchMethodException: foo")) : Reply(0)))
            {
                var proxy = Connect(agent);
                var window = new JavaObjectWrapper(proxy, JavaTech.DontCare, 7);

                var e = Assert.Throws<RanorexException>(() => window.InvokeMethod("foo"));
                Assert.Equal("java.lang.NoSuchMethodException: foo", e.Message);
            }
        }

        [Fact]
        public void AReplyWithoutTheMagicIsRefused()
        {
            using (var agent = new Agent(func => func == Ping ? Reply(0) : new byte[] { 1, 2, 3, 4, 0, 0, 0 }))
            {
                var proxy = Connect(agent);

                var e = Assert.Throws<Exception>(() => proxy.InvokeGetSwtWindow(1, out _));
                Assert.Equal("Invalid header magic.", e.Message);
            }
        }

        [Fact]
        public void AProcessWithoutAgentHasNoProxy()
        {
            int pid;
            using (var agent = new Agent(func => Reply(0)))
                pid = agent.Pid;

            Assert.Null(JavaProxy.Create(pid));
        }
    }
}
