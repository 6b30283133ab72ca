/*
 * Registers plugin.webdriver.screenshotUpdateInterval, a Duration setting that defaults to three
 * seconds. It belongs to the shared WebDriver configuration category and has a localized display
 * name and description.
 */
using System;
using Ranorex.Common;
using Ranorex.Core;
using static Ranorex.Core.Configuration;

namespace Ranorex.Plugin.Integrate.ConfigParams
{
    internal sealed class WebDriverScreenshotUpdateInterval :
        WebDriverConfigParam
    {
        public const string ScreenshotUpdateIntervalName = "plugin.webdriver.screenshotUpdateInterval";
        public static readonly Duration ScreenshotUpdateIntervalDefaultDuration =
            Duration.FromTimeSpan(TimeSpan.FromSeconds(3));

        public WebDriverScreenshotUpdateInterval() :
            base(ScreenshotUpdateIntervalName,
                Localization.ScreenshotUpdateInterval,
                Localization.ScreenshotUpdateIntervalDescription,
                ScreenshotUpdateIntervalDefaultDuration)
        {
        }
    }
}
