/*
 * Registers the WPF Core configuration parameters and then asks the flavor for an automation
 * interface of the test's own process, which has no channel. The test expects an error result
 * naming the WPF technology.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Ranorex.Core;
using Xunit;

namespace Ranorex.Plugin.Wpf.Tests
{
    public class WpfCoreFlavorTests
    {
        [Fact]
        public void ProcessWithoutAutomationChannelEndsAsLimitation()
        {
            // as the plug-in's initialization does
            foreach (var parameter in WpfCoreConfiguration.Parameters)
                Configuration.Register(parameter);
            var flavor = new WpfCoreFlavor();
            int pid = Process.GetCurrentProcess().Id;

            var result = flavor.TryGetAutomationInterface(IntPtr.Zero, pid, "testhost");

            Assert.True(result.IsErr);
            Assert.Equal("WPF", result.Err.Value.Technology);
        }
    }
}
