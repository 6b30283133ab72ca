/*
 * Tests WinFormsCoreConnectManager.TryEnsureConnected with a connect delegate passed in place of
 * the real connection. The delegate counts the attempts, which shows when the manager retries
 * after a failure. The manager remembers a failure between calls for the same process id, so each
 * test uses its own id.
 */
using System;
using Ranorex.Core;
using Ranorex.Plugin;
using Xunit;

namespace Ranorex.DesktopPlugins.Tests
{
    public class WinFormsCoreConnectTests
    {
        [Fact]
        public void ConnectSucceedsForAWaitingCaller()
        {
            TechnologyLimitation limitation;
            // A successful connect reports true and sets no limitation.
            var connected = WinFormsCoreConnectManager.TryEnsureConnected(IntPtr.Zero, 910001, true,
                (hwnd, pid) => new WinFormsCoreConnectManager.ConnectResult { Success = true }, out limitation);

            Assert.True(connected);
            Assert.Null(limitation);
        }

        [Fact]
        public void AfterAFailedConnectOnlyAWaitingCallerTriesAgainDuringTheCooldown()
        {
            int attempts = 0;
            WinFormsCoreConnectManager.ConnectDelegate failing = (hwnd, pid) =>
            {
                attempts++;
                return new WinFormsCoreConnectManager.ConnectResult();
            };
            TechnologyLimitation limitation;

            // The first waiting call tries the connect once and fails.
            Assert.False(WinFormsCoreConnectManager.TryEnsureConnected(IntPtr.Zero, 910002, true, failing, out limitation));
            // A non-waiting call during the cooldown returns false without calling the delegate,
            // so attempts stays 1.
            Assert.False(WinFormsCoreConnectManager.TryEnsureConnected(IntPtr.Zero, 910002, false, failing, out limitation));
            Assert.Equal(1, attempts);

            // A waiting call retries even inside the cooldown, which brings attempts to 2.
            Assert.False(WinFormsCoreConnectManager.TryEnsureConnected(IntPtr.Zero, 910002, true, failing, out limitation));
            Assert.Equal(2, attempts);
        }
    }
}
