/*
 * Registers the boolean setting plugin.webdriver.tabautomation, defaulting to false. It belongs to
 * the shared WebDriver category and has a localized name and description.
 */
using Ranorex.Core;
using static Ranorex.Core.Configuration;

namespace Ranorex.Plugin.Integrate.ConfigParams
{
    internal sealed class WebDriverTabAutomationParam :
        WebDriverConfigParam
    {
        public const string TabAutomationName = "plugin.webdriver.tabautomation";
        public static readonly bool TabAutomationDefaultValue = false;

        public WebDriverTabAutomationParam() :
            base(TabAutomationName,
                Localization.TabAutomation,
                Localization.TabAutomationDescription,
                TabAutomationDefaultValue)
        {

        }
    }
}
