/*
 * Keeps the DOM and screenshots of one browser window current through a single timer-driven
 * Updater. Each cycle switches to the target window if needed, fetches a DOM update by running a
 * script, and passes the result to the registered callback. A screenshot is taken every Nth cycle,
 * or sooner when one is requested. RegisterOnNewDom must be called before cycles do any work. The
 * Now methods block until a fresh cycle has finished, and the Request methods only wake the
 * updater.
 */
using System;
using System.Drawing;

using Ranorex.Libs.PerformanceLogger;
using Ranorex.Plugin.Driver;
using Ranorex.Plugin.Integrate;
using static Ranorex.Common.Time.Clock;
using static Ranorex.Libs.PerformanceLogger.Performance;

namespace Ranorex.Plugin.DomUpdate
{
    internal sealed class DomUpdateStrategy : IDomUpdateStrategy
    {
        private const int TimedBlock = 45;

        private readonly IRemoteWebDriver driver;
        private readonly IWebDriverConfig config;
        private readonly Updater unifiedUpdater;
        private readonly WindowHandle windowHandle;
        private readonly int screenshotCycleInterval;

        /// <summary>
        /// Unique for each strategy instance and passed to every DOM fetch script.
        /// </summary>
        internal readonly string ClientId = Guid.NewGuid().ToString();

        private Action<Bitmap> onNewScreenshotCallback;
        private int cycleCount;
        private bool screenshotRequested;

        public DomUpdateStrategy(IRemoteWebDriver driver, IWebDriverConfig config, WindowHandle windowHandle)
        {
            this.driver = driver;
            this.config = config;
            this.windowHandle = windowHandle;

            cycleCount = 0;
            screenshotRequested = false;
            // Number of DOM cycles per screenshot. For example, 2 s / 0.5 s gives 4, and 1.5 s / 1
            // s truncates to 1; a result below 1 is raised to 1.
            screenshotCycleInterval = (int)(config.ScreenshotUpdateInterval.TotalSeconds / config.DomUpdateInterval.TotalSeconds);
            if (screenshotCycleInterval < 1)
                screenshotCycleInterval = 1;

            // The updater starts its timer at once, but it runs a no-op until RegisterOnNewDom
            // sets the update method.
            unifiedUpdater = new Updater(Instance, ts => new Ranorex.Common.Time.SystemTimer(ts), config.DomUpdateInterval);
        }

        public void StopRegisteredUpdater()
        {
            unifiedUpdater.StopUpdater();
        }

        public void RegisterOnNewDom(Action<UpdateResult> onNewDom)
        {
            // Replaces any earlier callback; it runs on the updater's timer thread.
            unifiedUpdater.UpdateMethod = () =>
            {
                UpdateResult result;
                using (ThreadScope(TimedBlock, "updater-fetchDOM"))
                    result = FetchUpdate(config.DomUpdateMode);

                using (ThreadScope(TimedBlock, "updater-onNewDOM"))
                    onNewDom(result);

                cycleCount++;
                // With an interval of 4, cycles 1 to 3 return here and cycle 4 takes the
                // screenshot.
                if (cycleCount < screenshotCycleInterval && !screenshotRequested)
                    return;

                // Reset before fetching, so a forced screenshot also restarts the periodic count.
                screenshotRequested = false;
                cycleCount = 0;
                Bitmap screenshot = null;
                using (ThreadScope(TimedBlock, "updater-fetchScreenShot"))
                    screenshot = FetchScreenshot();

                // A null screenshot, or one taken with no callback registered, is dropped.
                if (screenshot != null && onNewScreenshotCallback != null)
                {
                    using (ThreadScope(TimedBlock, "updater-onNewScreenshot"))
                        onNewScreenshotCallback.Invoke(screenshot);
                }
            };
        }

        public void RegisterOnNewScreenshot(Action<Bitmap> onNewScreenshot)
        {
            onNewScreenshotCallback = onNewScreenshot;
        }

        /// <summary>
        /// Blocks until a cycle that starts after this call has finished.
        /// </summary>
        public void UpdateDomNow()
        {
            unifiedUpdater.Update();
        }

        public void UpdateScreenshotNow()
        {
            screenshotRequested = true;
            unifiedUpdater.Update();
        }

        public void RequestDomUpdate()
        {
            unifiedUpdater.RequestUpdate();
        }

        public void RequestScreenshotUpdate()
        {
            // The flag is read by the next cycle, which then takes a screenshot whatever the cycle
            // count.
            screenshotRequested = true;
            unifiedUpdater.RequestUpdate();
        }

        public void WaitForPendingDomUpdate()
        {
            // Returns at once unless a requested update is pending or running.
            unifiedUpdater.WaitForPendingUpdate();
        }

        private Bitmap FetchScreenshot()
        {
            // No screenshot while an alert is open; a failed capture falls back to null.
            return driver.IsAlertPresent()
                ? null
                : driver.TryExecute(d => d.GetScreenshot(), (Bitmap)null);
        }

        private UpdateResult FetchUpdate(FetchDomMode fetchMode)
        {
            if (driver.IsAlertPresent())
                return null;

            // Refocuses this strategy's window, so the script reads its DOM rather than another
            // window's.
            if (driver.CurrentWindowHandle != windowHandle)
                driver.TryExecute(d => d.SwitchToWindow(windowHandle));

            return UpdateResult.FromStatusPrefixedJsonString(driver.TryExecute(
                d => (string)d.ExecuteJavascript(RxAutomationScriptAPI.GetDOMUpdate(ClientId, fetchMode == FetchDomMode.Always)),
                (string)null));
        }
    }
}
