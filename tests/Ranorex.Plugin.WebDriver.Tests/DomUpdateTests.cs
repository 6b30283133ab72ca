using System;
using System.Threading;
using Ranorex.Common.Time;
using Ranorex.Plugin.DomUpdate;
using Xunit;

namespace Ranorex.Plugin.WebDriver.Tests
{
    /// <summary>
    /// The documents' DOM updater on the system clock and timer, as the documents' update strategy builds it.
    /// </summary>
    public class DomUpdateTests
    {
        [Fact]
        public void UpdateAfterTheUpdaterStoppedReturns()
        {
            var updater = new Updater(Clock.Instance, ts => new SystemTimer(ts), TimeSpan.FromMilliseconds(500));
            updater.StopUpdater();

            var update = new Thread(() => updater.Update()) { IsBackground = true };
            update.Start();

            Assert.True(update.Join(TimeSpan.FromSeconds(5)), "Update() still blocks after StopUpdater()");
        }
    }
}
