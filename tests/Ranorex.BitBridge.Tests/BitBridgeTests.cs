/*
 * Tests the 64-bit bridge program as a child process, together with the factory that reaches
 * common controls through it. StartBridge launches the program, through mono when the tests run on
 * Mono, and Connect retries the IPC lookup until the bridge serves its channel. The tests check
 * four things. Both channels answer while the bridge lives. The factory passes the bridge's errors
 * back and fails once the bridge is gone. A disabled setting or an unreachable bridge yields a
 * limitation instead. A bridge started with 0 exits by itself.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Threading;
using Ranorex.Core;
using Ranorex.Core.Injection;
using Xunit;

namespace Ranorex.BitBridge.Tests
{
    using Path = System.IO.Path;

    public class BitBridgeTests
    {
        private static Process StartBridge(string argument)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Ranorex.BitBridge64.exe");
            // Type.GetType finds Mono.Runtime only under Mono; there the executable is run by the
            // mono launcher, its path quoted ahead of the argument.
            var onMono = Type.GetType("Mono.Runtime") != null;
            var info = new ProcessStartInfo(onMono ? "mono" : exe, onMono ? "\"" + exe + "\" " + argument : argument)
            {
                UseShellExecute = false,
                CreateNoWindow = true,
            };
            return Process.Start(info);
        }

        private static IpcRemotingService.IPingable Connect(string channelName, string implTypeName)
        {
            // Up to 50 failed lookups are retried 200 ms apart while the bridge starts; the 51st
            // failure is not caught and fails the test.
            for (var attempt = 0; ; attempt++)
            {
                try
                {
                    return Ranorex.Core.Ipc.IpcRemotingService.GetClientInterface<IpcRemotingService.IPingable>(channelName, implTypeName);
                }
                catch (Exception) when (attempt < 50)
                {
                    Thread.Sleep(200);
                }
            }
        }

        [Fact]
        public void BridgeServesBothChannelsWithinItsLifetime()
        {
            using (var bridge = StartBridge("1"))
            {
                try
                {
                    var commonControls = Connect("CommonControls_Bridge64", "LocalCommonControls");
                    var proxyBridge = Connect("ControlProxyBridge_64", "ControlProxyBridgeHost");

                    commonControls.Ping();
                    proxyBridge.Ping();

                    // False means the bridge is still running three seconds after both pings.
                    Assert.False(bridge.WaitForExit(3000));
                }
                finally
                {
                    // Killed in finally so a failed assertion leaves no bridge running.
                    if (!bridge.HasExited)
                        bridge.Kill();
                }
            }
        }

        static readonly int ProcessId = Process.GetCurrentProcess().Id;

        const Injector.InjectionFlags Flags = Injector.InjectionFlags.Managed | Injector.InjectionFlags.NetFramework;

        // The stand-in opens no other process, so no process is of the other bitness here (the factory keeps its own
        // access), and a 64-bit Mono runs both bridge programs as 64-bit, on the 64-bit channel: the factory's branch
        // for a process of the other bitness is entered as from a 32-bit engine, whose bridge is the 64-bit one.
        [Fact]
        public void TheFactoryReachesTheCommonControlsOfAProcessOfTheOtherBitnessThroughItsBridge()
        {
            using (var bridge = StartBridge("1"))
            {
                try
                {
                    // Waiting for the channel first means Create finds the bridge already serving.
                    Connect("CommonControls_Bridge64", "LocalCommonControls");

                    var controls = BridgedCommonControls.Create(ProcessId, false, out var limitation);
                    Assert.Null(limitation);

                    // the bridge's injector finds no such window in its process; the bridge answers the error
                    var injected = controls.InjectManagedEndpoint(new IntPtr(0x1234), ProcessId, Flags);
                    Assert.True(injected.HasError);
                    Assert.Equal("The window 0x1234 does not exist.", injected.ErrorMessage);
                    Assert.False(controls.GetToolBarItemRect(new IntPtr(0x1234), 0, out var rect));
                    Assert.Equal(Rectangle.Empty, rect);

                    // Once the bridge has exited, calls through the same controls object throw.
                    bridge.Kill();
                    bridge.WaitForExit();
                    Assert.ThrowsAny<Exception>(() => controls.GetControlName(new IntPtr(0x1234)));
                }
                finally
                {
                    if (!bridge.HasExited)
                        bridge.Kill();
                }
            }
        }

        [Fact]
        public void WithTheSettingOffTheAccessAnswersNothingWithTheDisabledLimitation()
        {
            var settings = Configuration.Current.Plugins.Win32;
            // The setting is shared configuration, so it is switched back on in finally for the
            // other tests.
            settings.EnableBitBridge = false;
            try
            {
                var controls = BridgedCommonControls.Create(ProcessId, false, out var limitation);

                Assert.Equal(CoreResourcesLimitationWarnings.BitBridgeDisabledLimitation, limitation.Message);
                Assert.Equal(ProcessId, limitation.ProcessId);
                // With the setting off, calls answer null and injection reports the limitation's
                // message as its error.
                Assert.Null(controls.GetControlName(new IntPtr(0x1234)));
                var injected = controls.InjectManagedEndpoint(new IntPtr(0x1234), ProcessId, Flags);
                Assert.True(injected.HasError);
                Assert.Equal(limitation.Message, injected.ErrorMessage);
            }
            finally
            {
                settings.EnableBitBridge = true;
            }
        }

        [Fact]
        public void ABridgeThatCannotBeReachedGivesTheBridgeLimitation()
        {
            // nothing serves the 32-bit channel here, and the 32-bit bridge program is not beside the core to be started
            var controls = BridgedCommonControls.Create(ProcessId, true, out var limitation);

            Assert.Equal(CoreResourcesLimitationWarnings.BitBridgeLimitation, limitation.Message);
            Assert.False(controls.GetToolBarItemRect(new IntPtr(0x1234), 0, out _));
        }

        [Fact]
        public void BridgeWithNoLifetimeExitsWhenIdle()
        {
            using (var bridge = StartBridge("0"))
            {
                // The idle bridge gets up to 20 seconds to end on its own, cleanly with exit code
                // 0.
                Assert.True(bridge.WaitForExit(20000));
                Assert.Equal(0, bridge.ExitCode);
            }
        }
    }
}
