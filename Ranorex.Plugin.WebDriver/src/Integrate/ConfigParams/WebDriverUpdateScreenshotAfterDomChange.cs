/*
 * Registers the boolean setting plugin.webdriver.screenshotUpdate, defaulting to false. It belongs
 * to the WebDriver configuration category and has a localized display name and description.
 */
using Ranorex.Core;
using static Ranorex.Core.Configuration;

namespace Ranorex.Plugin.Integrate.ConfigParams
{
    internal sealed class WebDriverUpdateScreenshotAfterDomChange :
        WebDriverConfigParam
    {
        public const string UpdateAfterName = "plugin.webdriver.screenshotUpdate";
        public static readonly bool UpdateAfterDefaultValue = false;

        public WebDriverUpdateScreenshotAfterDomChange() :
            base(UpdateAfterName,
                Localization.UpdateSreenshotAfterDomChange,
                Localization.UpdateSreenshotAfterDomChangeDescription,
                UpdateAfterDefaultValue)
        {
        }
    }
}
