using System;
using Ranorex.Core.WinApi;
using Ranorex.Plugin;
using Xunit;

namespace Ranorex.PluginLoading.Tests
{
    public class Win32RootTests
    {
        [Fact]
        public void Win32FlavorListsTheWindowsOfTheDesktopWhichHasNoneHere()
        {
            // the root and child rules wrap these windows in flavor elements, which need the flavor registered
            // with the element engine (behind the licence check); the flavor's own window listing comes before
            var desktop = Win32.GetDesktopWindow();

            Assert.NotEqual(IntPtr.Zero, desktop);
            Assert.Empty(Win32Flavor.GetChildWindowHandles(desktop));
        }
    }
}
