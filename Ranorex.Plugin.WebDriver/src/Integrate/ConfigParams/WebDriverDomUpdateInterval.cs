/*
 * Registers plugin.webdriver.domUpdateInterval, a Duration setting that defaults to one second. It
 * belongs to the WebDriver configuration category and has a localized name and description.
 */
using System;
using Ranorex.Common;
using Ranorex.Core;
using static Ranorex.Core.Configuration;

namespace Ranorex.Plugin.Integrate.ConfigParams
{
    internal sealed class WebDriverDomUpdateInterval :
        WebDriverConfigParam
    {
        public const string DomUpdateIntervalName = "plugin.webdriver.domUpdateInterval";
        public static readonly Duration DefaultDuration = Duration.FromTimeSpan(TimeSpan.FromSeconds(1));

        public WebDriverDomUpdateInterval() :
            base(DomUpdateIntervalName,
                Localization.DomUpdateInterval,
                Localization.DomUpdateIntervalDescription,
                DefaultDuration)
        {
        }
    }
}
