using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Ranorex.Core;
using Xunit;

namespace Ranorex.BitBridge.Tests
{
    using Path = System.IO.Path;

    public class BitBridgeTests
    {
        private static Process StartBridge(string argument)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Ranorex.BitBridge64.exe");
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

                    Assert.False(bridge.WaitForExit(3000));
                }
                finally
                {
                    if (!bridge.HasExited)
                        bridge.Kill();
                }
            }
        }

        [Fact]
        public void BridgeWithNoLifetimeExitsWhenIdle()
        {
            using (var bridge = StartBridge("0"))
            {
                Assert.True(bridge.WaitForExit(20000));
                Assert.Equal(0, bridge.ExitCode);
            }
        }
    }
}
